namespace SmartGanttConfiguration.system;

/// <summary>
/// 작업 마지막 시각 고정 설정.
/// </summary>
public class ActivityFixedEndTimeConfiguration
{
    public bool Enabled { get; set; }
    public RoundingModeCriteria RoundingMode { get; set; } = RoundingModeCriteria.ROUND;
    public int Digit { get; set; } = 1;
}
