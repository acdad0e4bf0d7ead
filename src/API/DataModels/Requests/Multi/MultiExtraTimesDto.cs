using GarreRex.API.DataModels.Enums;

namespace GarreRex.API.DataModels.Requests.Multi
{
	/// <summary>
	/// Pomocna trieda po ulozenie indexov, v tomto pripade zdanilivo ExtraTimes obsahoval by aj dalsie updatovane veci, takze je takato trieda redundantna
	/// </summary>
	public class MultiExtraTimesDto
	{
		/// <summary>
		/// Same names and types as ExtraTimesDto up to Comment; the processed and user fields are
		/// left out.
		/// </summary>
		public string Id { get; set; }
		public DateTime RequestDate { get; set; }
		public DateTime DateFrom { get; set; }
		public DateTime DateTo { get; set; }
		public ExtraTimeTypeEnum TypeId { get; set; }
		public ApprovalStatusType ApprovalStatusId { get; set; }
		public ExtraTimeRealityStatusEnum ExtraTimeRealStatusId { get; set; }
		public string Description { get; set; }
		public string Comment { get; set; }
	}
}
