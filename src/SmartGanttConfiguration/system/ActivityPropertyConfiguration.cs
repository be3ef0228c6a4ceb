using SmartGanttConfiguration.info;

namespace SmartGanttConfiguration.system;

/// <summary>
/// 작업 속성 창 설정.
/// </summary>
public class ActivityPropertyConfiguration
{
    public DetailedColumn[] ActivityPropertyColumns { get; set; } = [];
    public RecalculationColumn[] ReadOnlyActivityPropertyColumns { get; set; } = [];
}
