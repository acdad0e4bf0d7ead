/*
 * Builds the display text for one request card: TimeString for the time range plus two info rows.
 * The remote-work constructor copies the type, dates and business-trip flag from a RemotesDto,
 * then fills TimeString, Row1 and Row2 from it. The office helpers instead compose the rows from
 * place, zone, floor, location and country. The text properties start as empty strings and have
 * private setters.
 */
using GarreRex.API.DataModels.Requests.Enums;
using GarreRex.API.DataModels.Requests.T;
using GarreRex.Extentions;
using GarreRex.Resources;
using GarreRex.Utils;

namespace GarreRex.API.DataModels.Requests
{



	public class RequestDisplayDo
	{
		public string TimeString { get; private set; } = string.Empty;
		public string Row1 { get; private set; } = string.Empty;
		public string Row2 { get; private set; } = string.Empty;

		public RequestType RequestType { get; }
		public DateTime? DateFrom { get; }
		public DateTime? DateTo { get; }
		public string? Country { get; }
		public string? Location { get; }
		public string? FloorName { get; }
		public string? ZoneName { get; }
		public string? PlaceName { get; }
		public string? LicencePlate { get; }
		public bool IsBusinessTrip { get; }

		public bool IsOfficeRequest => RequestType == RequestType.Office;
		public bool IsRemoteRequest => RequestType == RequestType.Remote;
		public bool IsParkingRequest => RequestType == RequestType.Parking;

		public bool HasRow1 => !string.IsNullOrEmpty(Row1);
		public bool HasRow2 => !string.IsNullOrEmpty(Row2);



		#region " Konstruktor "
		/// <summary>
		/// remoteWorkingDetail must not be null. The dates are assigned before initDateTime runs
		/// because that method reads them.
		/// </summary>
		public RequestDisplayDo(RemotesDto remoteWorkingDetail)
		{
			this.RequestType = RequestType.Remote;
			this.DateFrom = remoteWorkingDetail.DateFrom;
			this.DateTo = remoteWorkingDetail.DateTo;
			this.IsBusinessTrip = remoteWorkingDetail.BusinessTrip;

			this.initDateTime();
			this.initRow1(remoteWorkingDetail);
			this.initRow2(remoteWorkingDetail);
		}

		/// <summary>
		/// Row1 prefers the remote location's DisplayExpr, falls back to the raw Location text, and
		/// ends as N/A when both are empty.
		/// </summary>
		private void initRow1(RemotesDto remoteWorkingDetail)
		{
			if (string.IsNullOrEmpty(remoteWorkingDetail?.RemoteLocation?.DisplayExpr))
			{
				this.Row1 = remoteWorkingDetail.Location;
			}
			else
			{
				this.Row1 = remoteWorkingDetail?.RemoteLocation?.DisplayExpr;
			}

			if(string.IsNullOrEmpty(Row1))
			{
				this.Row1 = "N/A";
			}
		}

		private void initRow2(RemotesDto remoteWorkingDetail)
		{
			if (!string.IsNullOrEmpty(remoteWorkingDetail?.Description))
			{
				this.Row2 = remoteWorkingDetail?.Description;
			}
		}

		private void initFromBookingDetail()
		{
			this.initDateTime();
			this.initOfficeRow1();
			this.initOfficeRow2();
		}

		/// <summary>
		/// Joins the non-empty parts with commas in place, zone, floor order, putting the localized
		/// floor label before the floor name. For example, PlaceName A1, an empty ZoneName and
		/// FloorName 2 give "A1, " followed by the label and 2. Row1 starts as string.Empty, so the
		/// Length checks never meet null.
		/// </summary>
		private void initOfficeRow1()
		{
			if (!string.IsNullOrEmpty(this.PlaceName))
			{
				this.Row1 = this.PlaceName;
			}

			if (!string.IsNullOrEmpty(this.ZoneName))
			{
				if (this.Row1.Length > 0)
				{
					this.Row1 += $", {this.ZoneName}";
				}
				else
				{
					this.Row1 = this.ZoneName;
				}
			}

			if (!string.IsNullOrEmpty(this.FloorName))
			{
				if (this.Row1.Length > 0)
				{
					this.Row1 += $", {localization.floor}{this.FloorName}";
				}
				else
				{
					this.Row1 = $"{localization.floor}{this.FloorName}";
				}
			}

			if (string.IsNullOrEmpty(this.Row1))
			{
				this.Row1 = "N/A";
			}
		}

		/// <summary>
		/// Row2 becomes "Location, Country" when both are present, either one alone when only one
		/// is, and empty otherwise.
		/// </summary>
		private void initOfficeRow2()
		{
			if (!string.IsNullOrEmpty(this.Country) && !string.IsNullOrEmpty(this.Location))
			{
				this.Row2 = $"{this.Location}, {this.Country}";
			}
			else if (!string.IsNullOrEmpty(this.Country) && string.IsNullOrEmpty(this.Location))
			{
				this.Row2 = $"{this.Country}";
			}
			else if (string.IsNullOrEmpty(this.Country) && !string.IsNullOrEmpty(this.Location))
			{
				this.Row2 = $"{this.Location}";
			}
			else
			{
				this.Row2 = string.Empty;
			}
		}

		/// <summary>
		/// Both dates are needed; if either is missing, the text is (N/A) in parentheses.
		/// </summary>
		private void initDateTime()
		{
			if (this.DateFrom.HasValue && this.DateTo.HasValue)
			{
				this.TimeString = DateUtil.ReqTime(this.DateFrom.Value, this.DateTo.Value);
			}
			else
			{
				this.TimeString = "(N/A)";
			}
		}

		/// <summary>
		/// Appends the plate after two spaces. With no plate, the whole TimeString becomes N/A,
		/// replacing any time already there.
		/// </summary>
		private void initLicencePlateToTimeSTring()
		{
			if (!string.IsNullOrEmpty(this.LicencePlate) && !string.IsNullOrEmpty(this.TimeString))
			{
				this.TimeString += $"  {this.LicencePlate}";
			}
			else if (!string.IsNullOrEmpty(this.LicencePlate) && string.IsNullOrEmpty(this.TimeString))
			{
				this.TimeString += $"{this.LicencePlate}";
			}
			else
			{
				this.TimeString = "N/A";
			}
		}
		#endregion



		/// <summary>
		/// DateTo must have a value. The ! operator only silences the compiler, and .Value throws
		/// InvalidOperationException on null.
		/// </summary>
		public bool IsInPast => this.DateTo!.Value.IsInPast();
	}
}
