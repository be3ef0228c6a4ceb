/*
 * Holds the application's shared constants and small static helpers: format strings, key prefixes,
 * API paths, palette colors, locale choices, version text and login error mapping. Compound keys
 * are built by GetKey and split by SplitKey around the same '#' separator. Colors come from fixed
 * values, a category palette, or a string hash turned into an HSL color.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using Newtonsoft.Json;
using NLog;
using NLog.Config;
using NLog.Targets;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SyncPlanLite.util;

namespace SyncPlanLite;

public static class Constants
{
    public const string SmartGantt = "SmartGantt";
    public const string ModuleName = "PS";
    public const string AdminUser = "admin";
    public const string PlanRunSuccessCode = "0";
    public const string ConfigFileName = "Config.yml";
    public const string ConfigFolderName = "configuration";
    public const string ConfigDistFileName = "Config.dist.yml";

    #region [Format]
    public const string DateTimeFormat = "yyyy-MM-dd HH:mm";
    public const string FullDateFormat = "yyyy-MM-dd";
    public const string ShortDateFormat = "MM-dd";
    public const string DecimalFormat = "#,##0.###";
    public const string IntFormat = "#,##0";
    #endregion

    #region [String]
    public const string PrefixBor = "bor";
    public const string PrefixMo = "mo";
    public const string PrefixItemAttr = "ItemAttr";
    public const string True = "True";
    public const string False = "False";
    public const string Id = "Id";
    public const string Asterisk = "*";

    public const char Separator = '#';
    public const char BreakTypeDelimiter = ';';
    public const char Underscore = '_';
    #endregion

    #region [Gantt]
    public const string Bottom = "bottom";
    public const string Side = "side";
    public const string ApprovalStatusA = "A";
    public const string ApprovalStatusB = "B";
    #endregion

    #region [Event Key]
    public const string ContinueCode = "ContinueCode";
    #endregion

    #region [Save]
    public const string AutoSaveFileName = "SmartGantt.gsv";
    #endregion

    #region [API]
    public const string ConfigApi = "/api/gantt/config";
    public const string DownloadConfigApi = "/download/gantt/win/config";
    public const string UploadConfigApi = "/api/gantt/win/config";
    public const string GetUpdateTags = "/api/gantt/win/update/tags";
    #endregion

    /// <summary>
    /// Matching is case-insensitive through ToLower. "Hours" gives Hours, while an unknown value
    /// such as "weeks" falls back to Days. A null argument throws on the ToLower call.
    /// </summary>
    public static TimeUnitType GetTimeUnit(string timeUnit) => timeUnit.ToLower() switch
    {
        "days" => TimeUnitType.Days,
        "hours" => TimeUnitType.Hours,
        "minutes" => TimeUnitType.Minutes,
        _ => TimeUnitType.Days
    };


    /// <summary>
    /// Joins the parts with '#', so GetKey("bor", "12") gives "bor#12". A part that itself contains
    /// '#' will later split into extra pieces.
    /// </summary>
    public static string GetKey(params string[] keys) => string.Join(Separator.ToString(), keys);

    /// <summary>
    /// Reverses GetKey: "bor#12" gives ["bor", "12"]. A key without '#' comes back as a one-element
    /// array.
    /// </summary>
    public static string[] SplitKey(string key) => key.Split(Separator);

    /// <summary>
    /// Twelve colors in a fixed order, so an index-based choice repeats the same sequence each run.
    /// </summary>
    public static readonly Color[] DefaultColors =
    [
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
    ];

    /// <summary>
    /// Captured once when the type initializes. This is the assembly that contains this code, not
    /// necessarily the entry assembly.
    /// </summary>
    public static Assembly Assembly = Assembly.GetExecutingAssembly();
}

public static class GanttColors
{
    /// <summary>
    /// Hashes "value#value" and hands that hash, with the lightness, to HslColor, so equal strings
    /// map to equal colors. String hash codes are randomized per process on .NET Core, so a
    /// string's color can change between runs.
    /// </summary>
    public static Color GetHashCodeColor(string value, double lightness = 0.85)
    {
        var hashKey = $"{value}{Constants.Separator}{value}";
        HslColor hslColor = new HslColor(hashKey.GetHashCode(), lightness);
        return hslColor.GetRgbColor();
    }

    public static Color GetCategoryColor(int index) => CategoryColorPalette.Get(index);

    /// <summary>
    /// Only "A" and "B" get distinct colors. Any other value, null included, gets the general
    /// background color.
    /// </summary>
    public static Color GetApprovalStatusColor(string value) =>
        value switch
        {
            Constants.ApprovalStatusA => Color.White,
            Constants.ApprovalStatusB => Yellow,
            _ => BackColor
        };

    public static Color BackColor { get; } = Color.FromArgb(244, 244, 244);
    public static Color HeaderFontColor { get; } = Color.FromArgb(64, 64, 64);
    public static Color LinkColor { get; } = Color.DarkOrange;

    public static Color SeparationLineColor { get; } = Color.FromArgb(224, 224, 224);



    public static Color Red { get; } = Color.FromArgb(217, 83, 79);
    public static Color Yellow { get; } = Color.FromArgb(255,255,0);
    public static Color Green { get; } = Color.FromArgb(144, 187, 165);
    public static Color Blue { get; } = Color.FromArgb(142,183,210);
    public static Color Orange { get; } = Color.FromArgb(255, 165, 0);

    /// <summary>
    /// Static initializers run in textual order, so these tints must stay below the base colors
    /// they lighten; otherwise they would read an uninitialized Color.
    /// </summary>
    public static Color LightRed { get; } = ControlPaint.LightLight(Red);
    public static Color LightYellow { get; } = ControlPaint.LightLight(Yellow);
    public static Color LightGreen { get; } = ControlPaint.LightLight(Green);
    public static Color LightBlue { get; } = ControlPaint.LightLight(Blue);
    public static Color LightLemon { get; } = Color.FromArgb(255, 255, 153);

    public static Color EditableGridColumn { get; } = Color.FromArgb(218, 230, 247);
}

public static class GanttConstants
{
    /// <summary>
    /// The field is readonly, but the list itself can still be modified by any caller.
    /// </summary>
    public static readonly List<string> ApprovalStatusList = new List<string>(2)
    {
        Constants.ApprovalStatusA,
        Constants.ApprovalStatusB
    };

    public const string DateOutputFormat = "DateOutputFormat";
    public const string DateTimeFormat = "YYYY-MM-DD hh:mm";
    public const string DoubleOutputFormat = "I.DDD";
    public const int TimeUnitsPerStep = 1;
    /// <summary>Default row height of the SyncGantt view in pixels; its bars are 26/44 of it.</summary>
    public const int RowHeight = 44;
}

public static class ComboConstants
{
    /// <summary>
    /// The "detect" entry comes first. GetLocaleInfos returns this same instance, so a caller that
    /// changes the list changes it everywhere.
    /// </summary>
    private static readonly List<CodeNameInfo> LocaleInfos =
    [
        new CodeNameInfo("detect", "Detect", ""),
        new CodeNameInfo("ko-KR", "Korean", ""),
        new CodeNameInfo("en-US", "English", "")
    ];

    public static List<CodeNameInfo> GetLocaleInfos() => LocaleInfos;
}

public static class VersionText
{
    /// <summary>
    /// Parses with Convert.ToDateTime under the current culture, so an unparsable string throws
    /// FormatException. It re-emits the value in the same pattern as Constants.DateTimeFormat.
    /// </summary>
    public static string GetBuildDate(string buildDate) => Convert.ToDateTime(buildDate).ToString("yyyy-MM-dd HH:mm");

    public static string GetVersion(Version? version)
    {
        version = version ?? new Version();
        return $"{version.Major}.{version.Minor}.{version.Build}";
    }
}

public static class LoginError
{
    /// <summary>
    /// The value equals the constant's own name, "NotConnectWeb".
    /// </summary>
    public const string NotConnectWeb = nameof(NotConnectWeb);

    /// <summary>
    /// Maps server error codes to message keys. An unrecognized code is returned unchanged, so it
    /// shows up as the key itself.
    /// </summary>
    public static string GetErrorMessage(string code) =>
        code switch
        {
            "license" => "AllLicensesUsed",
            "using" => "SameIdUsed",
            "password mismatch" => "PasswordNotMatch",
            "expired" => "ExpiredPassword",
            _ => code
        };
}
