namespace SmartGanttConfiguration.info;

/// <summary>
/// 간트 데이터 테이블의 열.
/// </summary>
public class DataTableColumn : BaseColumn
{
    public bool Filter { get; set; }
}
