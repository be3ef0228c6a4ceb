namespace SmartGanttConfiguration.system;

/// <summary>
/// 작업 지연 표시 설정.
/// </summary>
public class ActivityDelayConfiguration
{
    public bool EarlyCompletedVisible { get; set; }
    public double Delay { get; set; }
    public double EarlyDelay { get; set; }

    /// <summary>
    /// days, hours 또는 minutes.
    /// </summary>
    public string TimeUnit { get; set; } = "days";
}
