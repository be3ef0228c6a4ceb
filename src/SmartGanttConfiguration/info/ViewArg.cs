namespace SmartGanttConfiguration.info;

/// <summary>
/// 하이브리드 뷰의 보기 항목.
/// </summary>
public class ViewArg
{
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public bool Visible { get; set; } = true;
}
