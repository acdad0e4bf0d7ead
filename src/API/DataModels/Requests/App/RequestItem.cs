/*
 * Request row model for the UI, holding settable properties that describe one request. CheckInDate
 * is the one property here that raises change notifications. RequestTime, HasRow1, HasRow2 and
 * WasDoneCheckIn are worked out afresh on every read from the dates, the info rows and the
 * check-in date.
 */
using GarreRex.API.DataModels.Requests.App.Interfaces;
using GarreRex.API.DataModels.Requests.Enums;
using GarreRex.APP.DataModels.Requests;
using GarreRex.Utils;
using System.ComponentModel;

namespace GarreRex.API.DataModels.Requests.App
{
	public class RequestItem : ARequestItem, IRequestItem, IRemoteWorkRequest, INotifyPropertyChanged
	{
		private DateTime? _checkInDate;




		#region " Konstruktor "
		public RequestItem()
		{

		}
		#endregion



		#region " Properties Interfaces "

		public string Id { get; set; }
		public IGroupingDay GroupingDay { get; set; }
		public RequestType RequestType { get; set; }
		public DateTime DateFrom { get; set; }
		public DateTime DateTo { get; set; }

		public DateTime? CheckInDate
		{
			get => _checkInDate;
			// Notifies only when the value really changes. WasDoneCheckIn is derived from
			// CheckInDate, so it is announced in the same step; otherwise bound views would keep
			// showing the old check-in state.
			set
			{
				if (value != _checkInDate)
				{
					_checkInDate = value;
					this.OnPropertyChanged();
					this.OnPropertyChanged(nameof(this.WasDoneCheckIn));
				}
			}
		}
		public bool WasDoneCheckIn => this.CheckInDate != null;

		/// <summary>
		/// Stored flag, not computed from DateFrom and DateTo, so whoever sets the dates must keep
		/// it in step with them.
		/// </summary>
		public bool IsWholeDayRequest { get; set; }

		public string HeaderRow { get; set; }
		public string InfoRow1 { get; set; }
		public string InfoRow2 { get; set; }

		public string LicencePlate { get; set; }
		public bool IsBusinessTrip { get; set; }
		public bool IsHolidays { get; set; }
		public bool IsStateHoliday { get; set; }

		#endregion



		#region " Override Properties "

		public string RequestTime => DateUtil.ReqTime(this.DateFrom, this.DateTo);

		public bool HasRow1 => !string.IsNullOrEmpty(this.InfoRow1);
		public bool HasRow2 => !string.IsNullOrEmpty(this.InfoRow2);

		public override string ToString()
		{
			return $"{this.RequestType} | {this.DateFrom}";
		}
		#endregion



		#region " Other Properties "
		public AdHocRequestState State { get; set; }

		public string PlaceId { get; set; }
		#endregion

	}
}
