/*
 * Lists the columns of the Gantt data tables. Its helpers return a column list that is sure to
 * contain one extra column.
 */
using SmartGanttConfiguration.info;

namespace SmartGanttConfiguration.system;

/// <summary>
/// 간트 데이터 테이블의 열 설정.
/// </summary>
public class GanttDataTableConfiguration
{
    public DataTableColumn[] ActivityColumns { get; set; } = [];
    public DataTableColumn[] PrecedenceColumns { get; set; } = [];
    public DataTableColumn[] ResourceColumns { get; set; } = [];

    public DataTableColumn[] WithFontColorKeyColumn() => WithColumn(ActivityColumns, "FontColorKey");

    public DataTableColumn[] WithSplitGroupKeyColumn(DataTableColumn[] columns) => WithColumn(columns, "SplitGroupKey");

    private static DataTableColumn[] WithColumn(DataTableColumn[] columns, string code)
    {
        // A null list is treated as empty, so the result is never null.
        columns ??= [];
        if (BaseColumn.Exist(columns, code))
        {
            return columns;
        }
        // Builds a new array and leaves the configured one unchanged. For example, [A, B] gives
        // [A, B, FontColorKey], and a list that already has the code is returned as it is.
        return columns.Append(new DataTableColumn { Code = code }).ToArray();
    }
}
