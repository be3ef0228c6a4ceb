/*
 * Configures the Gantt's left-hand resource table: an optional font and alignment, alternating row
 * colour, and a visibility flag with a width for every column. Font and colour are stored as text
 * in the JSON and turned into GDI+ objects only when a getter is called. Each getter builds a new
 * object on every call, so callers own what they receive.
 */
using System.Drawing;
using SmartGanttConfiguration.util;

namespace SmartGanttConfiguration.system;

/// <summary>
/// 간트 왼쪽 표(자원 열) 설정.
/// </summary>
public class GanttLeftTableConfiguration
{
    /// <summary>
    /// Read by GetSubtitleFont in FontConverter's invariant text form, for example "Arial, 9pt".
    /// </summary>
    public string SubtitleFontText { get; set; } = string.Empty;
    public bool UseSubtitleFontText { get; set; }
    public string SubtitleAlignment { get; set; } = "Left";
    public bool UseSubtitleAlignment { get; set; }
    public bool AlternatingRowVisible { get; set; }
    public string AlternatingRowBackColor { get; set; } = "WhiteSmoke";

    /// <summary>
    /// Only the resource column is shown by default; every other column starts hidden with its own
    /// default width.
    /// </summary>
    public bool VisibleResourceColumn { get; set; } = true;
    public int ResourceColumnWidth { get; set; } = 120;
    public bool VisibleResourceNumberColumn { get; set; }
    public int ResourceNumberColumnWidth { get; set; } = 80;
    public bool VisibleResourceModelColumn { get; set; }
    public int ResourceModelColumnWidth { get; set; } = 80;
    public bool VisibleResourceTypeColumn { get; set; }
    public int ResourceTypeColumnWidth { get; set; } = 80;
    public bool VisibleResourceQuantityColumn { get; set; }
    public int ResourceQuantityColumnWidth { get; set; } = 60;
    public bool VisibleDivisionColumn { get; set; }
    public int DivisionColumnWidth { get; set; } = 100;
    public bool VisibleStatusColumn { get; set; }
    public int StatusColumnWidth { get; set; } = 60;
    public bool VisibleBorColumn { get; set; }
    public int BorColumnWidth { get; set; } = 40;
    public bool VisibleNoAutoPlanColumn { get; set; }
    public int NoAutoPlanColumnWidth { get; set; } = 40;
    /// <summary>
    /// Ten generic attribute columns follow the same flag-and-width pattern, each 80 wide by
    /// default.
    /// </summary>
    public bool VisibleResAttr01Column { get; set; }
    public int ResAttr01ColumnWidth { get; set; } = 80;
    public bool VisibleResAttr02Column { get; set; }
    public int ResAttr02ColumnWidth { get; set; } = 80;
    public bool VisibleResAttr03Column { get; set; }
    public int ResAttr03ColumnWidth { get; set; } = 80;
    public bool VisibleResAttr04Column { get; set; }
    public int ResAttr04ColumnWidth { get; set; } = 80;
    public bool VisibleResAttr05Column { get; set; }
    public int ResAttr05ColumnWidth { get; set; } = 80;
    public bool VisibleResAttr06Column { get; set; }
    public int ResAttr06ColumnWidth { get; set; } = 80;
    public bool VisibleResAttr07Column { get; set; }
    public int ResAttr07ColumnWidth { get; set; } = 80;
    public bool VisibleResAttr08Column { get; set; }
    public int ResAttr08ColumnWidth { get; set; } = 80;
    public bool VisibleResAttr09Column { get; set; }
    public int ResAttr09ColumnWidth { get; set; } = 80;
    public bool VisibleResAttr10Column { get; set; }
    public int ResAttr10ColumnWidth { get; set; } = 80;

    /// <summary>
    /// 왼쪽 표의 글꼴. 글꼴 문자열(FontConverter 형식)이 없거나 잘못되면 기본 글꼴.
    /// </summary>
    public Font GetSubtitleFont()
    {
        // Text that is empty or only whitespace skips parsing and goes straight to the default
        // font.
        if (!string.IsNullOrWhiteSpace(SubtitleFontText))
        {
            try
            {
                // The type check also rejects a null or non-Font result, so that case falls
                // through to the default just as a thrown exception does.
                if (new FontConverter().ConvertFromInvariantString(SubtitleFontText) is Font font)
                {
                    return font;
                }
            }
            catch (Exception)
            {
                // 잘못된 글꼴 문자열은 기본 글꼴로 대신한다.
            }
        }
        // The default is the generic sans-serif family at 9 points.
        return new Font(FontFamily.GenericSansSerif, 9f);
    }

    /// <summary>
    /// Passes WhiteSmoke, the property's own default, as the fallback colour.
    /// </summary>
    public Color GetAlternatingRowBackColor() => ColorUtil.GetColor(AlternatingRowBackColor, Color.WhiteSmoke);
}
