/*
 * Activity grid settings: a height ratio defaulting to 30, the displayed columns, and the editable
 * recalculation columns, both arrays starting empty.
 */
using SmartGanttConfiguration.info;

namespace SmartGanttConfiguration.system;

/// <summary>
/// 작업 그리드 설정.
/// </summary>
public class ActivityDataGridConfiguration
{
    public int HeightRatio { get; set; } = 30;
    public ActivityDataGridColumn[] Columns { get; set; } = [];
    public RecalculationColumn[] EditableColumns { get; set; } = [];
}
