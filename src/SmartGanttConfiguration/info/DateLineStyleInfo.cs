/*
 * Styles a date line; the colour text goes to ColorUtil.GetColor together with the default colour
 * the caller passes in.
 */
using SmartGanttConfiguration.util;

namespace SmartGanttConfiguration.info;

/// <summary>
/// 기준선(날짜선)의 색, 굵기, 선 모양.
/// </summary>
public class DateLineStyleInfo
{
    public string Color { get; set; } = string.Empty;
    public int LineThickness { get; set; } = 1;
    public GuideLineDashStyle? LineType { get; set; }

    public System.Drawing.Color GetColor(System.Drawing.Color defaultColor) => ColorUtil.GetColor(Color, defaultColor);
}
