namespace SmartGanttConfiguration.info;

/// <summary>
/// 속성 창과 편집 화면의 항목.
/// </summary>
public class DetailedColumn : BaseColumn
{
    public string GroupCode { get; set; } = string.Empty;

    public static DetailedColumn Find(IEnumerable<DetailedColumn> columns, string code) => Find<DetailedColumn>(columns, code);
}
