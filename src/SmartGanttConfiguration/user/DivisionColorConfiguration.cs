/*
 * Maps division names to colour texts and turns one into a Color, giving white when the name, the
 * map or its entry is missing or the text cannot be read.
 */
using System.Drawing;
using SmartGanttConfiguration.util;

namespace SmartGanttConfiguration.user;

/// <summary>
/// 조직별 막대 색.
/// </summary>
public class DivisionColorConfiguration
{
    /// <summary>
    /// 조직(부서) 이름별 색.
    /// </summary>
    public Dictionary<string, string> DivisionColors { get; set; } = new();

    public Color GetColor(string division)
    {
        if (division != null && DivisionColors != null && DivisionColors.TryGetValue(division, out var text))
        {
            return ColorUtil.GetColor(text, Color.White);
        }
        return Color.White;
    }
}
