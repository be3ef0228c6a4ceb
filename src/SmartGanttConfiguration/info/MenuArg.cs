/*
 * Describes one context-menu entry. SubMenus nests entries recursively and is null unless set, and
 * both visibility flags start true.
 */
namespace SmartGanttConfiguration.info;

/// <summary>
/// 간트 오른쪽 클릭 메뉴의 항목.
/// </summary>
public class MenuArg
{
    public string MenuName { get; set; } = string.Empty;
    public string GroupCode { get; set; } = string.Empty;
    public bool CheckOnClick { get; set; }
    public bool MainGanttVisible { get; set; } = true;
    public bool UnassignedGanttVisible { get; set; } = true;
    public MenuArg[] SubMenus { get; set; }
}
