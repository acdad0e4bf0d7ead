namespace GarreRex.API.DataModels.Requests.T
{
	/// <summary>
	/// A stored record to delete; Type is sent as its code, e.g. "OP".
	/// </summary>
	public class SaveRecordsToDeleteDto
	{
		public string Id { get; set; }
		public DayType Type { get; set; }
	}
}
