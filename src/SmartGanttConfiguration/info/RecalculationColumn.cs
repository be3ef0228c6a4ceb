namespace SmartGanttConfiguration.info;

/// <summary>
/// 편집 가능한 열과 편집 뒤의 재계산 대상.
/// </summary>
public class RecalculationColumn : BaseColumn
{
    /// <summary>
    /// Whether the plan is recalculated after the value changes.
    /// </summary>
    public bool Recalculate { get; set; }

    public static RecalculationColumn Find(IEnumerable<RecalculationColumn> columns, string code) => Find<RecalculationColumn>(columns, code);

    public static bool Exist(IEnumerable<RecalculationColumn> columns, string code) => Exist<RecalculationColumn>(columns, code);
}
