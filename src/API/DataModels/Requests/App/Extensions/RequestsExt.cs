/*
 * Turns request data into short header text for list rows. A request running from 00:00:01 to
 * 23:59:59 gets the localized whole-day label; any other request gets a range with unpadded hours,
 * such as 8:00-16:30. The DTO variant returns empty text for a null request or a missing date. The
 * item variant appends a licence plate for parking requests, and the parking DTO variant appends
 * its plate after four spaces.
 */
using GarreRex.API.DataModels.Requests.Enums;
using GarreRex.API.DataModels.Requests.App.Interfaces;
using GarreRex.Resources;
using GarreRex.APP.DataModels.Requests;
using Microsoft.Identity.Client;
using GarreRex.Extentions;


namespace GarreRex.API.DataModels.Requests.App.Extensions
{
	public static class RequestsExt
	{
		/// <summary>
		/// These whole-day markers are matched exactly, so a start at 00:00:00 is not whole-day and
		/// prints as 0:00-23:59.
		/// </summary>
		private static TimeSpan
			minTime = new TimeSpan(0, 0, 1),
			maxTime = new TimeSpan(23, 59, 59);





		public static string ToItemHeaderRow(this IRequestDto book)
		{
			if (book == null || book.DateFrom is null || book.DateTo is null)
			{
				return string.Empty;
			}

			if (book.DateFrom.Value.TimeOfDay == minTime && book.DateTo.Value.TimeOfDay == maxTime)
			{
				return localization.wholeday;
			}
			else
			{
				var from = book.DateFrom.Value.TimeOfDay.ToString(@"%h\:mm");
				var to = book.DateTo.Value.TimeOfDay.ToString(@"%h\:mm");

				return $"{from}-{to}";
			}
		}



		public static string ToHeaderRow(this IRequestItem book)
		{
			string headerRow = string.Empty;

			if (book is null)
			{
				return string.Empty;
			}

			if (book.DateFrom.TimeOfDay == minTime && book.DateTo.TimeOfDay == maxTime)
			{
				headerRow = localization.wholeday;
			}
			else
			{
				var from = book.DateFrom.TimeOfDay.ToString(@"%h\:mm");
				var to = book.DateTo.TimeOfDay.ToString(@"%h\:mm");

				headerRow = $"{from}-{to}";
			}

			if (book.RequestType == RequestType.Parking)
			{
				// A book that is not an AdHocRequestDo casts to null here, so the suffix falls
				// back to n/a.
				var parking = book as AdHocRequestDo;

				headerRow += $"    {(string.IsNullOrEmpty(parking?.LicencePlate) ? "n/a" : parking?.LicencePlate)}";
			}

			return headerRow;
		}



		public static string ToItemHeaderWithPlate(this ParkingRequestDto book)
		{
			return book.ToItemHeaderRow() +
				$"    {(string.IsNullOrEmpty(book.LicensePlate) ? string.Empty : book.LicensePlate)}";
		}



		public static bool IsAsWholedayRequest(this IRequestItem book)
		{
			return book.DateFrom.TimeOfDay == minTime && book.DateTo.TimeOfDay == maxTime;
		}
	}
}
