/*
 * Extra-time request as exchanged with the backend: type, approval status, reality status, time
 * range, texts and the user ids involved.
 */
using GarreRex.API.DataModels.Enums;

namespace GarreRex.API.DataModels.Requests.StandByWork
{
	public class ExtraTimesDto
	{
		public string Id { get; set; }

		public DateTime RequestDate { get; set; }

		public DateTime DateFrom { get; set; }

		public DateTime DateTo { get; set; }

		public ExtraTimeTypeEnum TypeId { get; set; }

		public ApprovalStatusType ApprovalStatusId { get; set; }

		public ExtraTimeRealityStatusEnum ExtraTimeRealStatusId { get; set; }

		public string Description { get; set; }

		public string Comment { get; set; }

		/// <summary>
		/// The only nullable date here; the other dates read as DateTime.MinValue when never set.
		/// </summary>
		public DateTime? ProcessedDate { get; set; }

		public string ProcessedByUserId { get; set; }

		public string RequestedForUserId { get; set; }

		public string RequestedByUserId { get; set; }
	}
}
