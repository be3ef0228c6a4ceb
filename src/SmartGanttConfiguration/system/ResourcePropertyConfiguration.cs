using SmartGanttConfiguration.info;

namespace SmartGanttConfiguration.system;

/// <summary>
/// 자원 속성 창 설정.
/// </summary>
public class ResourcePropertyConfiguration
{
    public DetailedColumn[] ResourcePropertyColumns { get; set; } = [];
}
