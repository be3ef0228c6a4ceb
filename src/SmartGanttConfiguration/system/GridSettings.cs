using SmartGanttConfiguration.info;

namespace SmartGanttConfiguration.system;

/// <summary>
/// 사용자 정의 그리드 하나.
/// </summary>
public class GridSettings
{
    public string Id { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// 그리드를 담는 도킹 패널의 ID.
    /// </summary>
    public Guid PanelGuid { get; set; } = Guid.NewGuid();
    public bool Editable { get; set; }
    public string Sql { get; set; } = string.Empty;
    public List<ColumnInfo> Columns { get; set; } = new();
}
