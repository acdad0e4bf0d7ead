/*
 * Request body for saving one vacation entry, plus a loaded vacation type extended with an
 * IsImported flag.
 */
using GarreRex.API.DataModels.Enums;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Requests.vacations
{
	public class SaveVacationsTDto
	{
		[JsonPropertyName("id")]
		public string Id { get; set; }

		/// <summary>
		/// Date is nullable but defaults to DateTime.MinValue, so Required passes unless null is
		/// assigned.
		/// </summary>
		[Required]
		[JsonPropertyName("date")]
		public DateTime? Date { get; set; } = DateTime.MinValue;

		/// <summary>
		/// Duration is written and read as the enum member's name rather than its number.
		/// </summary>
		[Required]
		[JsonPropertyName("duration")]
		[JsonConverter(typeof(JsonStringEnumConverter))]
		public VacationDurationEnum Duration { get; set; }

		[Required]
		[JsonPropertyName("isImported")]
		public Boolean IsImported { get; set; } = false;

		[Required]
		[JsonPropertyName("vacationTypeId")]
		public string VacationTypeId { get; set; } = string.Empty;
	}

	public class VacationTWithIsImportedDto : VacationTDto
	{
		[JsonPropertyName("isImported")]
		public bool IsImported { get; set; } = false;
	}
}
