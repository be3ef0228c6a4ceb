/*
 * Converts between colour-code strings and SkiaSharp colours. Parsing accepts 6-digit RRGGBB or
 * 8-digit AARRGGBB input, with any leading '#' characters trimmed, and returns null for blank
 * input, any other length, or non-hex digits. Output is always 6-digit RRGGBB without '#', so an
 * alpha value does not survive a round trip. For example, "#FF8000" parses to (255, 128, 0).
 */
using SkiaSharp;
using System.Globalization;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

/// <summary>
/// Converts Activity.ColorCode hex strings to SkiaSharp colors.
/// No DevExpress [System.Drawing] dependency.
/// </summary>
internal static class GanttTaskColorConvert
{
    /// <summary>
    /// Parse hex string like "RRGGBB" or "AARRGGBB" (with or without leading '#').
    /// </summary>
    public static SKColor? HexToColor(string? colorCode)
    {
        if (string.IsNullOrWhiteSpace(colorCode))
            return null;

        var hex = colorCode.TrimStart('#');

        if (hex.Length == 6
            && byte.TryParse(hex[..2], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var r)
            && byte.TryParse(hex[2..4], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var g)
            && byte.TryParse(hex[4..6], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var b))
            return new SKColor(r, g, b);

        if (hex.Length == 8
            && byte.TryParse(hex[..2], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var a)
            && byte.TryParse(hex[2..4], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out r)
            && byte.TryParse(hex[4..6], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out g)
            && byte.TryParse(hex[6..8], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out b))
            return new SKColor(r, g, b, a);

        return null;
    }

    public static string ColorToHex(SKColor color)
        => $"{color.Red:X2}{color.Green:X2}{color.Blue:X2}";
}
