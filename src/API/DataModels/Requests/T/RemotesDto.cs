/*
 * Remote-work request record implementing IRequestDto. It adds a formatted TimeString and a
 * RemoteLocation that is created lazily from Location.
 */
using GarreRex.API.DataModels.Remotes;
using GarreRex.Utils;

namespace GarreRex.API.DataModels.Requests.T
{
	public class RemotesDto : IRequestDto
	{
		private RemoteTypeDto _remoteLocation;




		/// <summary>
		/// Reads both dates with .Value, so it throws if either was set to null. The MinValue
		/// defaults keep it working on a fresh object.
		/// </summary>
		public string TimeString => DateUtil.ReqTime(this.DateFrom.Value, this.DateTo.Value);
		public RemoteTypeDto RemoteLocation
		{
			get
			{
				// Built once from the current Location and then cached, so later changes to
				// Location are not reflected. Setting null makes the next read rebuild it.
				if (this._remoteLocation is null)
				{
					this._remoteLocation = new RemoteTypeDto() { ValueExpr = this.Location };
				}

				return this._remoteLocation;
			}
			set
			{
				this._remoteLocation = value;
			}
		}





		public string Id { get; set; }
		public string ApprovalStatusId { get; set; } = string.Empty;
		public string Comment { get; set; } = string.Empty;
		public bool BusinessTrip { get; set; }
		public DateTime? DateFrom { get; set; } = DateTime.MinValue;
		public DateTime? DateTo { get; set; } = DateTime.MinValue;
		public string DeleteDate { get; set; } = string.Empty;
		public string Description { get; set; } = string.Empty;
		public string[] InformUsers { get; set; } = Array.Empty<string>();
		public string Location { get; set; } = string.Empty;
		public DateTime? RequestDate { get; set; } = DateTime.MinValue;
		public string ProcessedDate { get; set; } = string.Empty;
		public string ProcessedByUserId { get; set; } = string.Empty;
		public string RequestedForUserId { get; set; } = string.Empty;



		/// <summary>
		/// Shallow copy: the InformUsers array and the cached RemoteLocation object are shared with
		/// the original.
		/// </summary>
		public RemotesDto Clone()
		{
			return (RemotesDto)this.MemberwiseClone();
		}
	}
}
