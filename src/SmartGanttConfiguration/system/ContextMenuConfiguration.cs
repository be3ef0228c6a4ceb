using SmartGanttConfiguration.info;

namespace SmartGanttConfiguration.system;

/// <summary>
/// 오른쪽 클릭 메뉴 하나의 설정.
/// </summary>
public class ContextMenuConfiguration
{
    public bool Visible { get; set; } = true;
    public MenuArg[] Menus { get; set; } = [];
}
