/*
 * Parking place address extended with an optional date range, serialized as dateFrom and dateTo.
 */
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Requests.Multi;

public class MultiParkingPlaceAddressDto : ParkingPlaceAddressDto
{
    [JsonPropertyName("dateFrom")]
    public DateTime? DateFrom { get; set; }

    [JsonPropertyName("dateTo")]
    public DateTime? DateTo { get; set; }
}
