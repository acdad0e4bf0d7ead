/*
 * JSON result of loading one date's requests: holiday and vacation info plus arrays of remote
 * works, office plannings, employee parkings and extra times.
 */
using GarreRex.API.DataModels.Requests.StandByWork;
using GarreRex.API.DataModels.Requests.vacations;
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Requests.T
{
	public class RequestLoadPropertiesDto
	{
		/// <summary>
		/// Holiday and Vacation have no default and are null when absent. Every array starts empty,
		/// so it can be enumerated without a null check.
		/// </summary>
		[JsonPropertyName("holiday")]
		public HolidaysPropertyDto Holiday { get; set; }  // typu HolidaysPropertyDto

		[JsonPropertyName("vacation")]
		public VacationTWithIsImportedDto Vacation { get; set; }  // typu VacationTWithIsImportedDto

		[JsonPropertyName("date")]
		public DateTime Date { get; set; } = DateTime.MinValue;

		[JsonPropertyName("remotesWorks")]
		public RemotesDto[] RemotesWorks { get; set; } = Array.Empty<RemotesDto>();

		[JsonPropertyName("officePlannings")]
		public BookingRequestDto[] OfficePlannings { get; set; } = Array.Empty<BookingRequestDto>();

		[JsonPropertyName("employeeParkings")]
		public ParkingRequestDto[] EmployeeParkings { get; set; } = Array.Empty<ParkingRequestDto>();

		[JsonPropertyName("extraTimes")]
		public ExtraTimesDto[] ExtraTimes { get; set; } = Array.Empty<ExtraTimesDto>();
	}
}
