/*
 * Request body for saving one remote-work entry, with JSON names matching the backend fields.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Requests.T
{
	public class SaveRemotesTDto
	{
		[JsonPropertyName("id")]
		public string Id { get; set; }

		[Required]
		[JsonPropertyName("dateFrom")]
		public DateTime DateFrom { get; set; } = DateTime.MinValue;

		[Required]
		[JsonPropertyName("dateTo")]
		public DateTime DateTo { get; set; } = DateTime.MinValue;

		[JsonPropertyName("description")]
		public string Description { get; set; } = string.Empty;

		[JsonPropertyName("informUsers")]
		public string[] InformUsers { get; set; } = Array.Empty<string>();

		[Required]
		[JsonPropertyName("businessTrip")]
		public bool BusinessTrip { get; set; }

		/// <summary>
		/// Required is always met for the DateTime and bool members, since they cannot be null.
		/// Here it rejects null and, by default, empty text, so the string.Empty default must be
		/// replaced before validation passes.
		/// </summary>
		[Required]
		[JsonPropertyName("location")]
		public string Location { get; set; } = string.Empty;
	}
}
