namespace SmartGanttConfiguration;

/// <summary>
/// 자원 레이아웃: 이름 붙은 부서 표시 순서 (ModifyLayoutForm 에서 편집).
/// </summary>
public class Layouts
{
    public int LayoutId { get; set; }
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// 표시할 부서 코드, 표시 순서대로.
    /// </summary>
    public List<string> DisplayOrder { get; set; } = [];
}
