namespace SmartGanttConfiguration.info;

/// <summary>
/// 편집 가능한 열과 편집 뒤의 재계산 대상.
/// </summary>
public class RecalculationColumn : BaseColumn
{
    /// <summary>
    /// 값을 바꾼 뒤 다시 계산할 대상 (예: "Quantity", "EndTime").
    /// </summary>
    public string Recalculate { get; set; }

    public static RecalculationColumn Find(IEnumerable<RecalculationColumn> columns, string code) => Find<RecalculationColumn>(columns, code);

    public static bool Exist(IEnumerable<RecalculationColumn> columns, string code) => Exist<RecalculationColumn>(columns, code);
}
