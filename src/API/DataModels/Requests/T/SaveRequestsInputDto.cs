/*
 * Request body for a combined save: lists of remote works, office plannings, employee parkings and
 * extra times, one vacation, and the records to delete.
 */
using GarreRex.API.DataModels.Requests.SaveRequests;
using GarreRex.API.DataModels.Requests.vacations;
using System.Text.Json.Serialization;

namespace GarreRex.API.DataModels.Requests.T
{
	public class SaveRequestsInputDto
	{
		/// <summary>
		/// null! only silences nullable warnings. Each member is null until it is assigned or
		/// filled from JSON, so readers must check before use.
		/// </summary>
		[JsonPropertyName("remotesWorks")]
		public List<SaveRemotesTDto> RemotesWorks { get; set; } = null!;

		[JsonPropertyName("officePlannings")]
		public List<SaveBookingsTDto> OfficePlannings { get; set; } = null!;

		[JsonPropertyName("employeeParkings")]
		public List<SaveParkingsTEmployeeDto> EmployeeParkings { get; set; } = null!;

		[JsonPropertyName("vacation")]
		public SaveVacationsTDto Vacation { get; set; } = null!;

		[JsonPropertyName("extraTimes")]
		public List<SaveExtraTimesDto> ExtraTimes { get; set; } = null!;

		[JsonPropertyName("recordsToDelete")]      // typu SaveRecordsToDeleteDto
		public List<SaveRecordsToDeleteDto> RecordsToDelete { get; set; } = null!;
	}
}
