namespace SmartGanttConfiguration.info;

/// <summary>
/// 하이브리드 뷰의 보기 묶음.
/// </summary>
public class ViewInfo
{
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public bool Visible { get; set; } = true;
    public ViewArg[] Views { get; set; } = [];
}
