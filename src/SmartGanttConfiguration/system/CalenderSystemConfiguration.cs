/*
 * Holiday start-time settings: two switches and an integer start time, all false or zero by
 * default.
 */
namespace SmartGanttConfiguration.system;

/// <summary>
/// 달력(휴일) 설정.
/// </summary>
public class CalenderSystemConfiguration
{
    public bool UseHolidayDayStartTime { get; set; }
    public bool UseHolidayStartTime { get; set; }
    public int HolidayStartTime { get; set; }
}
