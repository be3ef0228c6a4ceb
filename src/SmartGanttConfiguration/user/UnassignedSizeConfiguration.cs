namespace SmartGanttConfiguration.user;

/// <summary>
/// 미할당 작업의 길이 맞춤 설정.
/// </summary>
public class UnassignedSizeConfiguration
{
    public bool AdjustSize { get; set; }

    /// <summary>
    /// days, hours 또는 minutes.
    /// </summary>
    public string TimeScale { get; set; } = "days";
    public int Count { get; set; } = 1;
}
