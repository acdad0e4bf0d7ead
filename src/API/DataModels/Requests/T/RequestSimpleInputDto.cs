namespace GarreRex.API.DataModels.Requests.T
{
	/// <summary>
	/// One request to approve or reject; Comment carries the reject reason.
	/// </summary>
	public class RequestSimpleInputDto
	{
		public string Id { get; set; }
		public string Comment { get; set; }
	}
}
