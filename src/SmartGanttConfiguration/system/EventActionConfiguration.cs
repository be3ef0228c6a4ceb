using SmartGanttConfiguration.info;

namespace SmartGanttConfiguration.system;

/// <summary>
/// 이벤트 동작 설정.
/// </summary>
public class EventActionConfiguration
{
    public EventAction[] NodeModifyActions { get; set; }
}
