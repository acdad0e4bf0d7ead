/*
 * Small DateTime helpers: a Saturday/Sunday weekend test, a comparison against the local clock,
 * relabelling as UTC, and truncation to whole seconds.
 */
using System;

namespace GarreRex.Extentions
{
    internal static class DateTimeExtentions
    {
        public static bool IsWeekend(this DateTime date)
        {
            return date.DayOfWeek == DayOfWeek.Sunday || date.DayOfWeek == DayOfWeek.Saturday;
        }
        public static bool IsInPast(this DateTime dateTime)
        {
            return dateTime < DateTime.Now;
        }

        public static DateTime AsUtc(this DateTime localDateTime)
        {
            // Only the Kind changes and the ticks stay the same, so local 09:00 becomes 09:00 UTC
            // rather than a converted time.
            return DateTime.SpecifyKind(localDateTime, DateTimeKind.Utc);
        }

        /// <summary>
        /// Removes the sub-second part of a datetime by truncating it
        /// </summary>
        /// <param name="orig"></param>
        /// <returns></returns>
        public static DateTime IgnoreSmall(this DateTime orig)
        {
            // This constructor gives Kind Unspecified, so a UTC input loses its UTC marking.
            return new DateTime(orig.Year, orig.Month, orig.Day, orig.Hour, orig.Minute, orig.Second);
        }
    }
}
