namespace SmartGanttConfiguration.system;

/// <summary>
/// 휴식 추가 화면의 시각 맞춤 단위.
/// </summary>
public enum TimeAdjustmentModeCriteria
{
    NoAdjustMode,
    HalfHourMode,
    QuarterHourMode,
    TenMinutesMode,
}
