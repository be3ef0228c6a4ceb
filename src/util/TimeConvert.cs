using System;
using System.Globalization;

namespace SyncPlanLite.util
{
    /// <summary>
    /// Converts between the times the planning tables store (UTC) and the plant's local times,
    /// with the scenario parameter UTC_OFFSET ("+08:00", "-05:30", "9"). An empty or unreadable
    /// offset means no shift.
    /// </summary>
    [Serializable]
    public class TimeConvert
    {
        public TimeSpan Offset { get; }

        public TimeConvert(string utcOffset)
        {
            Offset = ParseOffset(utcOffset);
        }

        // The auto-save keeps the offset, so a recovered plan saves the times it shows.
        [Newtonsoft.Json.JsonConstructor]
        private TimeConvert(TimeSpan offset) => Offset = offset;

        public DateTime ToLocalDateTime(DateTime utcTime) => utcTime.Add(Offset);

        public DateTime? ToLocalDateTime(DateTime? utcTime) => utcTime?.Add(Offset);

        public DateTime ToUtcDateTime(DateTime localTime) => localTime.Subtract(Offset);

        public DateTime? ToUtcDateTime(DateTime? localTime) => localTime?.Subtract(Offset);

        public static TimeSpan ParseOffset(string utcOffset)
        {
            var text = (utcOffset ?? string.Empty).Trim();
            if (text.StartsWith("UTC", StringComparison.OrdinalIgnoreCase))
            {
                text = text.Substring(3).Trim();
            }
            if (text.Length == 0)
            {
                return TimeSpan.Zero;
            }

            var sign = 1;
            if (text[0] == '+' || text[0] == '-')
            {
                sign = text[0] == '-' ? -1 : 1;
                text = text.Substring(1);
            }

            // "9" and "9.5" are hours; "09:00" and "0930" are hours and minutes.
            if (text.Contains(':') || text.Length == 4)
            {
                var parts = text.Contains(':') ? text.Split(':') : new[] { text.Substring(0, 2), text.Substring(2) };
                if (int.TryParse(parts[0], out var h) && int.TryParse(parts[1], out var m))
                {
                    return TimeSpan.FromMinutes(sign * (h * 60 + m));
                }
                return TimeSpan.Zero;
            }
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var hours)
                ? TimeSpan.FromHours(sign * hours)
                : TimeSpan.Zero;
        }
    }
}
