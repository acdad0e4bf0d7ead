/*
 * Formats dates for display with localized text: short weekday names, and a time-range label for
 * booking requests that falls back to a whole-day text.
 */
using GarreRex.API.DataModels.Requests;
using Plugin.Firebase.Crashlytics;

namespace GarreRex.Utils;

public static class DateUtil
{
    public static string DayOfWeekShort(DayOfWeek day)
    {
        switch (day)
        {
            case DayOfWeek.Monday:
                return Resources.localization.shortMonday;
            case DayOfWeek.Tuesday:
                return Resources.localization.shortTuesday;
            case DayOfWeek.Wednesday:
                return Resources.localization.shortWednesday;
            case DayOfWeek.Thursday:
                return Resources.localization.shortThursday;
            case DayOfWeek.Friday:
                return Resources.localization.shortFriday;
            case DayOfWeek.Saturday:
                return Resources.localization.shortSaturday;
            case DayOfWeek.Sunday:
                return Resources.localization.shortSunday;
            // Only reached for values outside the seven named days, such as an out-of-range
            // integer cast to DayOfWeek.
            default:
                return "-";
        }
    }
    
    public static string ReqTime(DateTime from, DateTime to)
    {
        // Only hours are compared: 08:00–17:30 gives "(08:00 - 17:30)", but 00:45–12:00 and
        // 09:00–23:15 both give the whole-day text.
        if (from.Hour > 0 && to.Hour < 23)
        {
            return $"({from:HH:mm} - {to:HH:mm})";
        }else
        {
            return "("+ Resources.localization.wholeday + ")";
        }
    }

    public static string ReqTime(BookingRequestDto req)
    {
        // Value throws InvalidOperationException when DateFrom or DateTo is null.
        return ReqTime(req.DateFrom.Value, req.DateTo.Value);
    }
    
    
}
