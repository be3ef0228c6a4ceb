/*
 * Describes one activity-grid column. It adds visibility, width, freezing, merging and an optional
 * ribbon filter to the shared BaseColumn fields, and lookups by code go through BaseColumn.
 */
namespace SmartGanttConfiguration.info;

/// <summary>
/// 작업 그리드의 열.
/// </summary>
public class ActivityDataGridColumn : BaseColumn
{
    public bool Visible { get; set; } = true;
    public int Width { get; set; } = 100;
    public bool Fixed { get; set; }
    public bool Merge { get; set; }

    /// <summary>
    /// 리본에 붙는 이 열의 필터 입력. 없으면 null.
    /// </summary>
    public ColumnFilterSetting Filter { get; set; }

    /// <summary>
    /// With this constructor, JSON-loaded columns keep their defaults (visible, width 100) for any
    /// field the JSON leaves out.
    /// </summary>
    public ActivityDataGridColumn()
    {
    }

    /// <summary>
    /// Assigns every field explicitly, so the property defaults do not apply here; filter may be
    /// null.
    /// </summary>
    public ActivityDataGridColumn(string code, string name, string className, string type, string format, int width,
        bool @fixed, bool visible, bool merge, ColumnFilterSetting filter)
    {
        Code = code;
        Name = name;
        ClassName = className;
        Type = type;
        Format = format;
        Width = width;
        Fixed = @fixed;
        Visible = visible;
        Merge = merge;
        Filter = filter;
    }

    /// <summary>
    /// A typed shortcut over BaseColumn.Find that returns the first column whose Code matches
    /// exactly, or null.
    /// </summary>
    public static ActivityDataGridColumn Find(IEnumerable<ActivityDataGridColumn> columns, string code) => Find<ActivityDataGridColumn>(columns, code);
}
