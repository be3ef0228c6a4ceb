namespace SmartGanttConfiguration.system;

/// <summary>
/// 휴식 추가 화면 설정.
/// </summary>
public class BreakAddFormConfiguration
{
    /// <summary>
    /// 기본 휴식 길이(분).
    /// </summary>
    public int DefaultBreakDuration { get; set; } = 60;
    public TimeAdjustmentModeCriteria TimeAdjustmentMode { get; set; } = TimeAdjustmentModeCriteria.NoAdjustMode;
}
