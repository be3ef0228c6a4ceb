namespace SmartGanttConfiguration.system;

/// <summary>
/// 처음 보여 줄 시간 축 범위.
/// </summary>
public enum DefaultTimeScaleCriteria
{
    Overall,
    Schedule,
}
