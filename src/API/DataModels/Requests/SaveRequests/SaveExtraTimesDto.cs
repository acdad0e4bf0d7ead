using System.ComponentModel.DataAnnotations;

namespace GarreRex.API.DataModels.Requests.SaveRequests
{
	public class SaveExtraTimesDto
	{
		public string Id { get; set; }
		public string TypeId { get; set; } // ExtraTimeTypeEnum (!!! na backende nieje cislo v stringu, ale rovno nazov enumu)

		/// <summary>
		/// Unset dates go out as DateTime.MinValue rather than null, and Description as an empty
		/// string.
		/// </summary>
		public DateTime DateFrom { get; set; } = DateTime.MinValue;
		public DateTime DateTo { get; set; } = DateTime.MinValue;
		public string Description { get; set; } = string.Empty;
	}
}
