using GarreRex.API.DataModels.Requests;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Temp
{
    /// <summary>
    /// Temporary booking record sent to and read from the booking API under the camel-case names
    /// shown.
    /// </summary>
    public class SimpleTempBookingDto
    {
        [JsonPropertyName("id")]
        public string? Id { get; set; }

        /// <summary>
        /// Type of temporary booking.
        /// </summary>
        [JsonPropertyName("tempTypeId")]
        public TempTypes TempTypeId { get; set; }

        /// <summary>
        /// Place for temp for booking.
        /// </summary>
        [JsonPropertyName("placeId")]
        [Required]
        public string PlaceId { get; set; }

        /// <summary>
        /// Valid to date when it's temporarily blocked.
        /// </summary>
        [JsonPropertyName("validTo")]
        public DateTime? ValidTo { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Datetime from when is place booked.
        /// </summary>
        [JsonPropertyName("dateFrom")]
        [Required]
        public DateTime DateFrom { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Datetime until place is booked.
        /// </summary>
        [JsonPropertyName("dateTo")]
        [Required]
        public DateTime DateTo { get; set; } = DateTime.MinValue;
    }
}
