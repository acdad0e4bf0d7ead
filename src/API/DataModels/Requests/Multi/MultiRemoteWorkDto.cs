/*
 * Remote-work request extended with an optional date range, business-trip flag and users to
 * inform.
 */
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Requests.Multi;

public class MultiRemoteWorkDto : RemoteWorkDto
{
    [JsonPropertyName("dateFrom")]
    public DateTime? DateFrom { get; set; }

    [JsonPropertyName("dateTo")]
    public DateTime? DateTo { get; set; }

    [JsonPropertyName("businessTrip")]
    public bool BusinessTrip { get; set; }

    /// <summary>
    /// Starts as an empty list, so an absent JSON field yields an empty list, not null.
    /// </summary>
    [JsonPropertyName("informUsers")]
    public List<string> InformUsers { get; set; } = new List<string>();
}
