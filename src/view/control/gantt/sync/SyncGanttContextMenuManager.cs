/*
 * Builds the Gantt chart's four right-click menus from a menu configuration and reports every
 * chosen item through one MenuItemClicked event. The constructor makes four empty strips that
 * share one renderer, and Initialize fills them, so menus show nothing until Initialize has run.
 * ShowFor records the clicked target and opens the matching strip. Item clicks and the Delete/F2
 * shortcuts all pass through RaiseMenuItemClicked, which attaches the current gantt selection and
 * the recorded target. Icons are rendered from SVG resources when items are built and are held
 * until Dispose releases them together with the strips.
 */
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.system;
using SyncGantt.Controls;
using SyncGantt.Models.Events;
using SyncPlanLite.util;

namespace SyncPlanLite.view.control.gantt.sync;

/// <summary>
/// SyncGantt 컨텍스트 메뉴(SmartGanttConfiguration 기반) 관리자.
/// 메인/미배정 variant에 맞게 메뉴를 구성하고, 클릭 이벤트를 외부로 전달한다.
/// </summary>
public sealed class SyncGanttContextMenuManager : IDisposable
{
    /// <summary>
    /// Part of the Name given to sub-items: the sub-menu name, then the parent name, then this
    /// suffix. For example, sub-item "A" under "ActivityMergeMenu" is named
    /// "AActivityMergeMenuSubMenu", and that name is also the text-lookup key.
    /// </summary>
    public const string ContextMenuSubMenuSuffix = "SubMenu";

    /// <summary>
    /// 메뉴 이름 → 아이콘 SVG 매핑
    /// </summary>
    private static readonly IReadOnlyDictionary<string, byte[]> MenuIconSvgs =
        new Dictionary<string, byte[]>
        {
            ["ActivityCampaignDivisionMenu"] = Properties.Resources.context_SplitCells,
            ["ActivityCampaignMergeMenu"] = Properties.Resources.context_MergeCells,
            ["ActivityCropMenu"] = Properties.Resources.context_Clip,
            ["ActivityDeleteMenu"] = Properties.Resources.context_DeleteList,
            ["ActivityDivisionMenu"] = Properties.Resources.context_SplitCells,
            ["ActivityEditMenu"] = Properties.Resources.context_Document,
            ["ActivityFilterMenu"] = Properties.Resources.context_FilterQuery,
            ["ActivityMergeCriterionMenu"] = Properties.Resources.context_DifferentFirstPage,
            ["ActivityMergeMenu"] = Properties.Resources.context_MergeCells,
            ["ActivityMergeTargetMenu"] = Properties.Resources.context_DifferentOddEvenPages,
            ["ActivityQuantityMoveMenu"] = Properties.Resources.context_Product_Group,
            ["ActivityUnassignedMenu"] = Properties.Resources.context_ShowLegendOutsideHorizontalTopLeft,
            ["ActivityBatchSelectMenu"] = Properties.Resources.context_Appearance,
            ["ActivitySwitchMenu"] = Properties.Resources.context_switch,
            ["ActivityFixedMenu"] = Properties.Resources.context_fix,
            ["ActivityUnfixedMenu"] = Properties.Resources.context_Unfix,
            ["ActivityPreviousFixedMenu"] = Properties.Resources.context_FixPreviousTask,
            ["ActivityPreviousUnfixedMenu"] = Properties.Resources.context_UnFixPreviousTask,
            ["ActivityCopyMenu"] = Properties.Resources.context_Copy,
            ["ActivityCutMenu"] = Properties.Resources.context_Cut,
            ["ActivityPasteMenu"] = Properties.Resources.context_Paste,
            ["ActivityChangeBomCoItemMenu"] = Properties.Resources.context_Document,
            ["NodeDailyWorktimeMenu"] = Properties.Resources.context_dailyWorktime,
            ["NodeDailyWorktimeDeleteMenu"] = Properties.Resources.context_dailyWorktimeDelete,
            ["ActivityStartShiftMenu"] = Properties.Resources.context_FillLeft,
            ["ActivityFixedStartShiftMenu"] = Properties.Resources.context_FixFillLeft,
            ["ActivityChangeItemCodeMenu"] = Properties.Resources.context_Document,
            ["ActivityApprovalStatusMenu"] = Properties.Resources.context_Document,
            ["BreakAddMenu"] = Properties.Resources.context_TimeEdit,
            ["PasteMenu"] = Properties.Resources.context_Paste,
            ["DailyWorktimeMenu"] = Properties.Resources.context_dailyWorktime,
            ["DailyWorktimeDeleteMenu"] = Properties.Resources.context_dailyWorktimeDelete,
            ["ResourceQuantityEditMenu"] = Properties.Resources.context_ExpandCollapse
        };

    /// <summary>
    /// CreateStrip()으로 생성한 모든 strip이 공유하는 단일 렌더러 인스턴스.
    /// </summary>
    private static readonly SyncGanttContextMenuRenderer SharedRenderer = new();

    /// <summary>
    /// Used both as the strips' image scaling size and as the pixel size each SVG is drawn at, so
    /// icons are not rescaled.
    /// </summary>
    private const int MenuIconSize = 16;

    private readonly GanttChartControl _gantt;
    private readonly SyncGanttVariant _variant;
    private readonly ControlTextExtender? _textExtender;

    private readonly ContextMenuStrip _nodeMenu;
    private readonly ContextMenuStrip _diagramMenu;
    private readonly ContextMenuStrip _groupMenu;
    private readonly ContextMenuStrip _unassignedNodeMenu;

    /// <summary>
    /// Bitmaps created by GetMenuIcon are owned here. Each build renders fresh ones, and all of
    /// them are disposed in Dispose.
    /// </summary>
    private readonly List<Image> _renderedIcons = new();

    /// <summary>
    /// Target of the last ShowFor call. It is read when a click is raised, so a click reports the
    /// target that was set when its menu opened.
    /// </summary>
    private SyncGanttContextMenuTarget _target;

    public SyncGanttContextMenuManager(GanttChartControl gantt, SyncGanttVariant variant,
        ControlTextExtender? textExtender = null)
    {
        _gantt = gantt;
        _variant = variant;
        _textExtender = textExtender;

        // The strips start empty; Initialize has to be called before ShowFor shows any items.
        _nodeMenu = CreateStrip();
        _diagramMenu = CreateStrip();
        _groupMenu = CreateStrip();
        _unassignedNodeMenu = CreateStrip();
    }

    public event EventHandler<SyncGanttMenuItemClickedEventArgs>? MenuItemClicked;

    private static ContextMenuStrip CreateStrip()
    {
        var strip = new ContextMenuStrip();
        strip.Renderer = SharedRenderer;
        strip.ShowImageMargin = true;
        strip.ImageScalingSize = new Size(MenuIconSize, MenuIconSize);
        return strip;
    }

    /// <summary>GanttContextMenuConfiguration의 메뉴 구성으로 4개 strip을 (재)구성한다.</summary>
    public void Initialize(GanttContextMenuConfiguration config)
    {
        // Calling this again rebuilds the strips, because BuildMenu clears each strip first.
        BuildMenu(_nodeMenu, config.NodeContextMenu, _variant);
        BuildMenu(_diagramMenu, config.DiagramContextMenu, _variant);
        BuildMenu(_groupMenu, config.GroupContextMenu, _variant);
        // unassigned-node는 컨텍스트 노드 메뉴를 쓰되 가시성은 항상 미배정 variant 기준
        BuildMenu(_unassignedNodeMenu, config.NodeContextMenu, SyncGanttVariant.Unassigned);
    }

    /// <summary>타깃 종류에 맞는 메뉴를 화면 좌표에 표시한다.</summary>
    public void ShowFor(ContextMenuTargetKind target, Point screenLocation, SyncGanttContextMenuTarget? context = null)
    {
        // A null context is stored as is, so the event's Target is null. An unmatched kind still
        // replaces the target but shows no menu.
        _target = context!;

        switch (target)
        {
            case ContextMenuTargetKind.Node:
                _nodeMenu.Show(screenLocation);
                break;
            case ContextMenuTargetKind.Diagram:
                _diagramMenu.Show(screenLocation);
                break;
            case ContextMenuTargetKind.Group:
                _groupMenu.Show(screenLocation);
                break;
            case ContextMenuTargetKind.UnassignedNode:
                _unassignedNodeMenu.Show(screenLocation);
                break;
        }
    }

    /// <summary>Delete 키 입력 시 활동 삭제 메뉴를 직접 실행한다.</summary>
    public void HandleDeleteKey()
    {
        // Clears the target so a keyboard command does not carry the target of an earlier
        // right-click; only the gantt selection identifies what to act on.
        _target = null!;
        RaiseMenuItemClicked("ActivityDeleteMenu");
    }

    /// <summary>F2 키 입력 시 활동 편집 메뉴를 직접 실행한다.</summary>
    public void HandleEditKey()
    {
        _target = null!;
        RaiseMenuItemClicked("ActivityEditMenu");
    }

    private void BuildMenu(ContextMenuStrip strip, ContextMenuConfiguration menuConfig, SyncGanttVariant variant)
    {
        strip.Items.Clear();
        // A hidden configuration or a missing menu list leaves the strip empty, since it was
        // cleared above.
        if (!menuConfig.Visible || menuConfig.Menus == null)
        {
            return;
        }

        MenuArg? lastMenu = null;
        // Items are filtered by variant before separators are placed, so hidden items never cause
        // separators. Visible groups 1, 1, 2 give item, item, separator, item.
        foreach (var menu in menuConfig.Menus.Where(menu => IsMenuVisible(menu, variant)))
        {
            // GroupCode가 바뀔 때 구분선
            if (lastMenu != null && lastMenu.GroupCode != menu.GroupCode)
            {
                strip.Items.Add(new ToolStripSeparator());
            }

            // The label falls back to MenuName when there is no text extender or it returns null.
            // Name is MenuName, so SetItemChecked can find the item.
            var item = new ToolStripMenuItem(
                _textExtender?.GetString(menu.MenuName) ?? menu.MenuName)
            {
                Name = menu.MenuName,
                CheckOnClick = menu.CheckOnClick,
                Image = GetMenuIcon(menu.MenuName)
            };

            // A parent with sub-menus gets no click handler of its own. Each sub-item raises the
            // parent name with its own sub-menu name.
            if (menu.SubMenus != null)
            {
                var parentMenuName = menu.MenuName;
                foreach (var subMenu in menu.SubMenus)
                {
                    var capturedSubMenuName = subMenu.MenuName;
                    var subName = subMenu.MenuName + menu.MenuName + ContextMenuSubMenuSuffix;
                    var subItem = new ToolStripMenuItem(
                        _textExtender?.GetString(subName) ?? subMenu.MenuName)
                    {
                        Name = subName
                    };
                    subItem.Click += (_, _) => RaiseMenuItemClicked(parentMenuName, capturedSubMenuName);
                    item.DropDownItems.Add(subItem);
                }
            }
            else
            {
                var menuName = menu.MenuName;
                item.Click += (_, _) => RaiseMenuItemClicked(menuName);
            }

            strip.Items.Add(item);
            lastMenu = menu;
        }
    }

    /// <summary>메뉴 이름에 대응하는 아이콘을 16px로 렌더링한다. 매핑이 없으면 null.</summary>
    private Image? GetMenuIcon(string menuName)
    {
        // Names with no mapping get no image. Names that share one resource still get separate
        // rendered bitmaps.
        if (!MenuIconSvgs.TryGetValue(menuName, out var svgBytes))
        {
            return null;
        }

        var icon = RenderSvg(svgBytes, MenuIconSize);
        if (icon != null)
        {
            _renderedIcons.Add(icon);
        }

        return icon;
    }

    /// <summary>
    /// SVG 바이트를 지정한 크기의 Bitmap으로 렌더링한다. 파싱/렌더 실패 시 null.
    /// </summary>
    private static Image? RenderSvg(byte[] svgBytes, int size)
    {
        // Any parse or draw exception is swallowed, and the item is shown without an image.
        try
        {
            using var stream = new MemoryStream(svgBytes);
            var document = Svg.SvgDocument.Open<Svg.SvgDocument>(stream);
            return document.Draw(size, size);
        }
        catch
        {
            return null;
        }
    }

    private void RaiseMenuItemClicked(string menuName, string? subItemName = null)
    {
        // The selection is copied with ToList when the event is raised, so handlers see the
        // selection at click time.
        MenuItemClicked?.Invoke(this, new SyncGanttMenuItemClickedEventArgs
        {
            MenuName = menuName,
            SubItemName = subItemName,
            SelectedTaskIds = _gantt.GetSelectedTaskIds().ToList(),
            Target = _target
        });
    }

    /// <summary>이름이 일치하는 메뉴 항목의 체크 상태를 모든 컨텍스트 메뉴에서 토글한다.</summary>
    public void SetItemChecked(string menuName, bool isChecked)
    {
        // All four strips are searched because the same menu name can appear in several of them,
        // including the unassigned copy of the node menu.
        foreach (var menu in new[] { _nodeMenu, _diagramMenu, _groupMenu, _unassignedNodeMenu })
        {
            // Find with true also searches drop-down items. Only the first match in each strip is
            // changed, and matches that are not menu items are ignored.
            var items = menu.Items.Find(menuName, true);
            if (items.FirstOrDefault() is ToolStripMenuItem item)
            {
                item.Checked = isChecked;
            }
        }
    }

    public static bool IsMenuVisible(MenuArg menu, SyncGanttVariant variant)
    {
        // Every variant other than Main, including Unassigned, uses the unassigned visibility
        // flag.
        return variant == SyncGanttVariant.Main ? menu.MainGanttVisible : menu.UnassignedGanttVisible;
    }

    public void Dispose()
    {
        // The strips are disposed before their icons.
        _nodeMenu.Dispose();
        _diagramMenu.Dispose();
        _groupMenu.Dispose();
        _unassignedNodeMenu.Dispose();

        foreach (var icon in _renderedIcons)
        {
            icon.Dispose();
        }

        _renderedIcons.Clear();
    }
}
