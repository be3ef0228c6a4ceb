using SmartGanttConfiguration.info;

namespace SmartGanttConfiguration.system;

/// <summary>
/// 기준선(날짜선) 모양 설정.
/// </summary>
public class GanttDateLineConfiguration
{
    public Dictionary<string, DateLineStyleInfo> Styles { get; set; } = new();

    /// <summary>
    /// 이름의 선 모양. 설정에 없으면 기본 모양.
    /// </summary>
    public DateLineStyleInfo GetStyle(string name)
    {
        if (name != null && Styles != null && Styles.TryGetValue(name, out var style) && style != null)
        {
            return style;
        }
        return new DateLineStyleInfo();
    }
}
