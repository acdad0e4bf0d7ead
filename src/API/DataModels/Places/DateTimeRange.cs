/*
 * Wraps a moment relabelled as UTC with an optional midnight flag; the extension methods format it
 * and mark a flagged value with a trailing asterisk.
 */
using GarreRex.API.Services.Helpers;

namespace GarreRex.API.DataModels.Places
{
    public class DateTimeRange
    {
        private readonly DateTime _value;
        private readonly bool _midnight;

        public DateTime Value { get { return _value; } }
        public bool IsMidnight { get { return _midnight; } }

        /// <summary>
        /// Leaves the midnight flag false.
        /// </summary>
        public DateTimeRange(DateTime value)
        {
            // SwitchToUtc changes only the Kind, so 09:00 local stays 09:00, now labelled UTC.
            _value = value.SwitchToUtc();
        }

        public DateTimeRange(DateTime value, bool midnight)
        {
            _midnight = midnight;

            _value = value.SwitchToUtc();
        }

        public string TimeString { get { return this.ToTimeString(); } }

        public override string ToString()
        {
            return this.ToFormatedString();
        }
    }

    public static class DateTimeRangeExt
    {
        public static string ToTimeString(this DateTimeRange value)
        {
            // With the flag set, a value at 00:00 renders as "00:00*"; without it, "00:00".
            return !value.IsMidnight ? value.Value.ToString("HH:mm") : $"{value.Value:HH:mm}*";
        }

        public static string ToFormatedString(this DateTimeRange value)
        {
            return !value.IsMidnight ? value.Value.ToString("dd.MM.yyyy HH:mm:ss") : $"{value.Value:dd.MM.yyyy HH:mm:ss}*";
        }
    }
}
