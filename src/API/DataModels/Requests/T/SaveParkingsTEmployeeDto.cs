/*
 * Holds an id, start and end times, licence plate and place id, with non-nullable dates.
 */
namespace GarreRex.API.DataModels.Requests.T
{
	public class SaveParkingsTEmployeeDto
	{
		public string Id { get; set; }
		public DateTime DateFrom { get; set; }
		public DateTime DateTo { get; set; }
		public string LicensePlate { get; set; }
		public string PlaceId { get; set; }
	}
}
