/*
 * Controls resizing an activity from its right edge: whether it is allowed for normal and
 * read-only activities, how quantity follows, and the rounding and time-snap rules. By default
 * resizing is allowed, values round to 1 digit and times do not snap.
 */
namespace SmartGanttConfiguration.system;

/// <summary>
/// 작업 오른쪽 크기 조절 설정.
/// </summary>
public class ActivityRightXResizeConfiguration
{
    public bool IsResizeable { get; set; } = true;
    public bool ActivityEnabled { get; set; } = true;
    public bool ReadOnlyActivityEnabled { get; set; }
    public RightResizeQuantityModeCriteria QuantityMode { get; set; } = RightResizeQuantityModeCriteria.Duration;
    public RoundingModeCriteria RoundingMode { get; set; } = RoundingModeCriteria.ROUND;
    public int Digit { get; set; } = 1;
    public TimeSnapModeCriteria TimeSnapMode { get; set; } = TimeSnapModeCriteria.None;
    public int TimeUnitsPerStep { get; set; } = 10;
}
