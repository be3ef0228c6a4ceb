namespace SmartGanttConfiguration.system;

/// <summary>
/// 간트 오른쪽 클릭 메뉴 설정.
/// </summary>
public class GanttContextMenuConfiguration
{
    public ContextMenuConfiguration NodeContextMenu { get; set; } = new();
    public ContextMenuConfiguration DiagramContextMenu { get; set; } = new();
    public ContextMenuConfiguration GroupContextMenu { get; set; } = new();
}
