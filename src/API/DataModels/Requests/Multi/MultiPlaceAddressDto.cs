/*
 * Place address extended with a date range and business-trip flag; these dates are non-nullable,
 * so an absent value stays DateTime.MinValue.
 */
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Requests.Multi;

public class MultiPlaceAddressDto : PlaceAddressDto
{
    [JsonPropertyName("dateFrom")]
    public DateTime DateFrom { get; set; }

    [JsonPropertyName("dateTo")]
    public DateTime DateTo { get; set; }

    [JsonPropertyName("businessTrip")]
    public bool BusinessTrip { get; set; }
}
