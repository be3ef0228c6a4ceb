/*
 * Turns a colour text from the settings into a Color by trying a leading #, then commas, then a
 * known colour name, in that order. Blank, malformed or out-of-range text gives the default colour
 * instead of an exception, and the one-argument form uses black as that default.
 */
using System.Globalization;

namespace SmartGanttConfiguration.util;

/// <summary>
/// 설정 파일의 색 글자를 Color 로 바꾼다.
/// </summary>
public static class ColorUtil
{
    /// <summary>
    /// 기본색이 검정인 GetColor.
    /// </summary>
    public static Color GetColor(string text) => GetColor(text, Color.Black);

    /// <summary>
    /// 색 이름("Red"), "#RRGGBB", "#AARRGGBB", "R,G,B" 또는 "A,R,G,B" 를 읽는다. 비었거나 읽을 수 없으면 기본색.
    /// </summary>
    public static Color GetColor(string text, Color defaultColor)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return defaultColor;
        }

        text = text.Trim();
        try
        {
            if (text.StartsWith("#"))
            {
                var hex = text.Substring(1);
                if (hex.Length == 6)
                {
                    // Six hex digits get an opaque alpha put in front: #336699 becomes FF336699,
                    // which parses to a negative int that FromArgb reads as the same 32 bits.
                    return Color.FromArgb(int.Parse("FF" + hex, NumberStyles.HexNumber));
                }
                if (hex.Length == 8)
                {
                    return Color.FromArgb(int.Parse(hex, NumberStyles.HexNumber));
                }
                // Any other digit count, such as #FFF, gives the default.
                return defaultColor;
            }

            if (text.Contains(','))
            {
                // Each part is trimmed and parsed with the invariant culture: "10, 20, 30" gives
                // an opaque RGB colour, four parts put alpha first, and two or five parts give the
                // default.
                var parts = text.Split(',').Select(p => int.Parse(p.Trim(), CultureInfo.InvariantCulture)).ToArray();
                return parts.Length switch
                {
                    3 => Color.FromArgb(parts[0], parts[1], parts[2]),
                    4 => Color.FromArgb(parts[0], parts[1], parts[2], parts[3]),
                    _ => defaultColor
                };
            }

            // FromName does not throw; an unknown name comes back with IsKnownColor false, and the
            // default is used instead.
            var named = Color.FromName(text);
            return named.IsKnownColor ? named : defaultColor;
        }
        catch (Exception e) when (e is FormatException or OverflowException or ArgumentException)
        {
            // A part outside 0 to 255 makes FromArgb throw ArgumentException, and a non-number
            // throws FormatException; both end here with the default.
            return defaultColor;
        }
    }
}
