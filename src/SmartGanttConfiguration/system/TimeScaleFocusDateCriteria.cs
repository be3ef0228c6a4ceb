namespace SmartGanttConfiguration.system;

/// <summary>
/// 시간 축을 맞출 기준 날짜.
/// </summary>
public enum TimeScaleFocusDateCriteria
{
    Today,
    Schedule,
    ExceptReadOnly,
}
