using SmartGanttConfiguration.info;

namespace SmartGanttConfiguration.system;

/// <summary>
/// 작업 편집 화면 설정.
/// </summary>
public class EditFormConfiguration
{
    public DetailedColumn[] Columns { get; set; } = [];
    public RecalculationColumn[] ReadOnlyActivityEditColumns { get; set; } = [];
}
