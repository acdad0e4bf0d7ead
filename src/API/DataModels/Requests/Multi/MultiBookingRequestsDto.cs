/*
 * JSON payload that bundles several kinds of requests starting at DateFrom: remote works, office
 * plannings, employee parkings, one vacation and extra times.
 */
using GarreRex.API.DataModels.Requests.vacations;
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Requests.Multi
{
	public class MultiBookingRequestsDto
	{
		[JsonPropertyName("dateFrom")]
		public DateTime? DateFrom { get; set; }

		[JsonPropertyName("remoteWorks")]
		public List<MultiRemoteWorkDto> RemoteWorks { get; set; }

		[JsonPropertyName("officePlannings")]
		public List<MultiPlaceAddressDto> OfficePlannings { get; set; } // typu MultiPlaceAddressDto

        [JsonPropertyName("employeeParkings")]
        public List<MultiParkingPlaceAddressDto> EmployeeParkings { get; set; } // typu MultiParkingPlaceAddressDto

		[JsonPropertyName("vacation")]
		public VacationLoadDto Vacation { get; set; } // typu VacationLoadDto

		/// <summary>
		/// Only this list starts non-null; the others stay null when their JSON property is absent.
		/// </summary>
		[JsonPropertyName("extraTimes")]
		public List<MultiExtraTimesDto> ExtraTimes { get; set; } = new();
	}
}
