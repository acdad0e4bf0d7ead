/*
 * Extends the temporary booking shape with a licence plate, a business-trip flag, a location and a
 * description. The flag defaults to false and the strings to null.
 */
using GarreRex.API.DataModels.Temp;
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Requests.T
{
	public class SimpleAdhocDto : SimpleTempBookingDto
	{
		[JsonPropertyName("licensePlate")]
		public string LicensePlate { get; set; }

		[JsonPropertyName("businessTrip")]
		public bool BusinessTrip { get; set; } = false;

		[JsonPropertyName("location")]
		public string Location { get; set; }

		[JsonPropertyName("description")]
		public string Description { get; set; }
	}
}
