namespace GarreRex.API.DataModels.Requests.T
{
	/// <summary>
	/// Answer to a temporary hold: the hold's id, and Error when the place could not be held.
	/// </summary>
	public class TempBookingOutDto
	{
		public string Id { get; set; }
		public string Error { get; set; }
	}
}
