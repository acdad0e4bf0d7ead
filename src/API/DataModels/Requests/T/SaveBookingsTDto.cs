/*
 * Holds a booking's id, start and end times, place id and business-trip flag.
 */
namespace GarreRex.API.DataModels.Requests.T
{
	public class SaveBookingsTDto
	{
		public string Id { get; set; }
		public DateTime DateFrom { get; set; }
		public DateTime DateTo { get; set; }
		public string PlaceId { get; set; }
		public bool BusinessTrip { get; set; }
	}
}
