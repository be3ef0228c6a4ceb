/*
 * Shared constants and small helpers for keys, time units and login error codes. GetKey joins its
 * parts with Separator and SplitKey splits on the same character, so the two round-trip only while
 * no part contains '#'. GetTimeUnit and LoginError.GetErrorMessage each map a fixed set of strings
 * and fall back to a default for anything else.
 */
using System.Drawing;

namespace SyncPlanLite
{
    /// <summary>
    /// Constants
    /// </summary>
    public static class CoreConstants
    {
        public const string SmartGantt = "SmartGantt";
        public const string ModuleName = "PS";
        public const string PlanRunSuccessCode = "0";
        public const string DateTimeFormat = "yyyy-MM-dd HH:mm";
        public const string PrefixItemAttr = "ItemAttr";
        public const string False = "False";
        public const string Id = "Id";
        public const string Asterisk = "*";
        /// <summary>
        /// Joins and splits composite keys in GetKey and SplitKey; a part that already holds '#'
        /// comes back as extra pieces after splitting.
        /// </summary>
        public const char Separator = '#';
        public const char BreakTypeDelimiter = ';';
        public const char Underscore = '_';

        public const string ApprovalStatusA = "A";
        /// <summary>
        /// default colors for activities in layout
        /// </summary>
        public static readonly Color[] DefaultColors = new Color[] {
            Color.FromArgb(94, 156, 232),
            Color.FromArgb(245, 164, 74),
            Color.FromArgb(122, 199, 116),
            Color.FromArgb(232, 106, 106),
            Color.FromArgb(183, 143, 224),
            Color.FromArgb(86, 196, 189),
            Color.FromArgb(233, 130, 197),
            Color.FromArgb(233, 200, 88),
            Color.FromArgb(128, 141, 226),
            Color.FromArgb(176, 205, 92),
            Color.FromArgb(109, 197, 233),
            Color.FromArgb(206, 150, 130)
        };

        /// <summary>
        /// Matching ignores case, so "Hours" and "HOURS" both give Hours; any unrecognised text,
        /// including an empty string, falls back to Days.
        /// </summary>
        public static TimeUnitType GetTimeUnit(string timeUnit)
        {
            switch (timeUnit.ToLower())
            {
                case "days":
                    return TimeUnitType.Days;
                case "hours":
                    return TimeUnitType.Hours;
                case "minutes":
                    return TimeUnitType.Minutes;
                default:
                    return TimeUnitType.Days;
            }
        }

        /// <summary>
        /// For example, GetKey("A", "B", "C") returns "A#B#C"; one argument returns it unchanged
        /// and no arguments give an empty string.
        /// </summary>
        public static string GetKey(params string[] keys)
        {
            return string.Join(Separator, keys);
        }
        /// <summary>
        /// Inverse of GetKey: "A#B#C" gives three parts, and adjacent separators yield empty parts.
        /// </summary>
        public static string[] SplitKey(string key)
        {
            return key.Split(Separator);
        }

    }

    public static class LoginError
    {
        public const string NotConnectWeb = "NotConnectWeb";

        /// <summary>
        /// Maps four known server codes to message keys; any other code is returned unchanged.
        /// </summary>
        public static string GetErrorMessage(string code)
        {
            switch (code)
            {
                case "license":
                    return "AllLicensesUsed";
                case "using":
                    return "SameIdUsed";
                case "password mismatch":
                    return "PasswordNotMatch";
                case "expired":
                    return "ExpiredPassword";
                default:
                    return code;
            }
        }
    }
}
