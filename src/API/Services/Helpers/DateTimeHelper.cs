using GarreRex.API.DataModels.Requests;
using GarreRex.API.DataModels.Requests.App.Interfaces;

// <summary>
// Date time helpers
// </summary>
namespace GarreRex.API.Services.Helpers
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// Get whole day date interval with UTC timezone
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static Tuple<DateTime, DateTime> GetWholeDayDateIntervalUTC(DateTime date)
        {
            // Starts one second after midnight and ends one microsecond before the next midnight,
            // both marked UTC without converting the clock time.
            DateTime startDate = date.Date.AddSeconds(1).SwitchToUtc();
            DateTime endDate = date.Date.AddDays(1).AddMicroseconds(-1).SwitchToUtc();
            return new Tuple<DateTime, DateTime>(startDate, endDate);
        }

        /// <summary>
        /// Get whole day date interval with local timezone
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static Tuple<DateTime, DateTime> GetWholeDayDateInterval(DateTime date)
        {
            // Local variant: 00:00:01 to 23:59:59 of the same day.
            DateTime startDate = date.Date.AddSeconds(1);
            DateTime endDate = date.Date.AddDays(1).AddSeconds(-1);
            return new Tuple<DateTime, DateTime>(startDate, endDate);
        }

        /// <summary>
        /// Suggests a free slot on the selected day relative to the existing requests; returns null
        /// when there is no room before the earliest one.
        /// </summary>
        public static Tuple<DateTime, DateTime> ProposeGapForNewPartialDayRequest(IEnumerable<IRequestItem> times, DateTime selectedAdHocDate)
        {
            int hourValue = 4;

            // Default suggestion is 08:00 to 12:00.
            DateTime newSuggestedTimeFrom = selectedAdHocDate.Date.AddHours(8);
            DateTime newSuggestedTimeTo = newSuggestedTimeFrom.AddHours(hourValue);

            // In case none of other request terms found suggest 4 hours period
            if (times == null || !times.Any())
            {
                return new Tuple<DateTime, DateTime>(newSuggestedTimeFrom, newSuggestedTimeTo);
            }

            // Only the latest end and the earliest start are checked, so gaps between requests are
            // never offered.
            DateTime lastRequestTermDateTo = times.Select(r => r.DateTo).Max();

            //*********************************
            // In case the last request ends at or before 22 o'clock, suggest a period 
            // that starts after the last request
            //*********************************
            if (lastRequestTermDateTo <= lastRequestTermDateTo.Date.AddHours(22))
            {
                // Late in the day use only 1 hour time window
                if (lastRequestTermDateTo.Hour > 17)
                {
                    hourValue = 1;
                }

                // Move one hour past the last request when it does not end on a full hour
                newSuggestedTimeFrom = lastRequestTermDateTo > lastRequestTermDateTo.Date.AddHours(lastRequestTermDateTo.Hour) ? lastRequestTermDateTo.AddHours(1) : lastRequestTermDateTo;

                newSuggestedTimeTo = newSuggestedTimeFrom.AddHours(hourValue);

                return new Tuple<DateTime, DateTime>(newSuggestedTimeFrom, newSuggestedTimeTo);
            }

            //*********************************
            // In case the last request ends after 22 o'clock, suggest a period 
            // that ends before the first request
            //*********************************
            DateTime firstRequestTermDateFrom = times.Select(r => r.DateFrom).Min();

            //*********************************
            // In case the first request starts before 1 o'clock there is no gap left in that day,
            // return NULL so a different day can be suggested.
            //*********************************
            if (firstRequestTermDateFrom.Hour < 1)
            {
                return null;
            }

            // Early in the day use only 1 hour time window
            if (firstRequestTermDateFrom.Hour < 8)
            {
                hourValue = 1;
            }

            // Round down term date to Hour exact
            newSuggestedTimeTo = firstRequestTermDateFrom.Date.AddHours(firstRequestTermDateFrom.Hour);

            newSuggestedTimeFrom = newSuggestedTimeTo.AddHours(-hourValue);

            return new Tuple<DateTime, DateTime>(newSuggestedTimeFrom, newSuggestedTimeTo);
        }

        /// <summary>
        /// Only relabels the Kind as UTC; the clock value is unchanged.
        /// </summary>
        public static DateTime SwitchToUtc(this DateTime date)
        {
            return DateTime.SpecifyKind(date, DateTimeKind.Utc);
        }
    }
}
