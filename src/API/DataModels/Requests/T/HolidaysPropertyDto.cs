namespace GarreRex.API.DataModels.Requests.T
{
	/// <summary>
	/// A state holiday; its presence marks the day as one.
	/// </summary>
	public class HolidaysPropertyDto
	{
		public string Name { get; set; }
	}
}
