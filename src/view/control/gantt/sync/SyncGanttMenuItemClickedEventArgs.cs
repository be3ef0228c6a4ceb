namespace SyncPlanLite.view.control.gantt.sync;

/// <summary>
/// SyncGantt 컨텍스트 메뉴 아이템 클릭 이벤트 인자.
/// </summary>
public sealed class SyncGanttMenuItemClickedEventArgs : EventArgs
{
    /// <summary>메뉴 아이템 이름(SmartGanttConfiguration.info.MenuArg.MenuName)</summary>
    public string MenuName { get; init; } = string.Empty;

    /// <summary>서브메뉴 아이템 이름 (서브메뉴 아이템인 경우)</summary>
    public string? SubItemName { get; init; }

    /// <summary>선택된 활동들의 TaskId 목록</summary>
    public IReadOnlyList<int> SelectedTaskIds { get; init; } = Array.Empty<int>();

    /// <summary>우클릭한 대상 정보(있는 경우)</summary>
    public SyncGanttContextMenuTarget? Target { get; init; }
}
