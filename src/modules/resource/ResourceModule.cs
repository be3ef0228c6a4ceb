/*
 * Handles resource-related UI for the gantt form. It shows a resource in the resource property
 * control, toggles the resource property dock panel, refreshes the sync gantt break calendar and
 * updates an activity hit by a new break. Sync gantt context-menu choices become command objects
 * run through _host.ExecuteCommand. Each handler checks the clicked target's resource code and,
 * where needed, the clicked time before building a command. Adding a break also passes
 * TryGetSyncGanttEditableResource, which checks edit mode, model, target and access rights in that
 * order. The module keeps no state of its own; the model, panels and notifications are all reached
 * through the host.
 */
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using NLog;
using SyncPlanLite.application;
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view.control.gantt.sync;
using SyncPlanLite.view.control.ribbon;
using System;
using System.Linq;
using System.Windows.Forms;

namespace SyncPlanLite.modules.resource;

/// <summary>
/// 리소스 모듈 — 리소스 속성·리소스 휴식/당일 가용시간 편집·동기 간트 리소스 우클릭 메뉴.
///
/// <para><b>소유하는 책임</b></para>
/// <code>
/// | 메서드                                    | 역할                                      |
/// | ----------------------------------------- | ----------------------------------------- |
/// | InitResourceProperty                      | 리소스 속성 컨트롤 초기화                  |
/// | LoadResourceTable                         | 리소스 1건 이하일 때 안내                  |
/// | ClearResourceProperty                     | 리소스 속성 비움                           |
/// | SetResourcePropertyControl                | 리소스 속성 표시(같은 코드면 skip)         |
/// | UpdateActivityInResourceBreak             | 휴식 시작일과 겹치는 첫 활동 갱신          |
/// | RefreshBreakCalendar                      | 동기 간트 휴식 달력 갱신                   |
/// | ResourceQuantityEditBtn_ItemClickBody     | 리소스 정보 편집 클릭                      |
/// | ResourcePropertyViewBtn_CheckedChangedBody| 리소스 속성 창 표시/숨김 토글              |
/// | SyncGantt* (5종)                          | 동기 간트 우클릭 → 해당 Command 실행       |
/// </code>
///
/// <para><b>방해 금지 · 정지시키면 안 되는 동작</b></para>
/// <code>
/// | 대상                           | 의미                                                      |
/// | ------------------------------ | --------------------------------------------------------- |
/// | SetResourcePropertyControl     | 리소스 코드 동일 시 return — 전체 재갱신 방지             |
/// | RefreshBreakCalendar           | resource 없으면 return                                   |
/// | UpdateActivityInResourceBreak  | 휴식 구간 겹침 활동 검색 후 갱신 — 유지                   |
/// | SyncGanttAddResourceBreak      | TryGetSyncGanttEditableResource 통과 시에만 실행         |
/// | SyncGanttEditDailyWorktime     | ResourceCode/ClickedTime null 방어 — 유지                |
/// | SyncGanttResourceEdit          | Model=null 방어 — 유지                                   |
/// | TryGetSyncGanttEditableResource| IsEditable/Model null/null/Access — 방어 순서 유지       |
/// </code>
/// </summary>
internal sealed class ResourceModule
{
    private readonly IResourceHost _host;

    public ResourceModule(IResourceHost host)
    {
        _host = host;
    }

    public void InitResourceProperty()
    {
        _host.ResourceProperty.Initialize(_host.Form, _host.TextExtender, _host.SystemConfig.ResourceProperty);
    }

    public void LoadResourceTable()
    {
        // Only the count is checked here. With zero or one resource, the info toast keyed
        // NoResourceMsg is shown.
        if (_host.Model.GetResources().Count <= 1)
            _host.PopupInformationNotification("NoResourceMsg");
    }

    public void ClearResourceProperty(bool isLogout = false)
    {
        // Dropping the shown resource lets the next SetResourcePropertyControl pass its same-code
        // check, even for the code shown before.
        _host.ResourceProperty.Resource = null;
        _host.ResourceProperty.SetInitValue();
    }

    /// <summary>
    /// 리소스 속성 컨트롤에 리소스를 채운다.
    /// 같은 리소스가 이미 표시 중이면 return — 전체 재갱신을 피한다.
    /// </summary>
    public void SetResourcePropertyControl(string resourceCode)
    {
        // A null or empty code leaves the current display untouched.
        if (string.IsNullOrEmpty(resourceCode)) return;
        // Any call with the code already shown returns early. Changes to that resource are not
        // redrawn here unless ClearResourceProperty runs first.
        if (_host.ResourceProperty.Resource?.ResourceCode == resourceCode)
            return;
        var resource = _host.Model.GetResource(resourceCode);
        // An unknown code also leaves the previously shown resource in place.
        if (resource == null) return;
        // The name is used, falling back to the code only when the name is null; an empty name is
        // kept.
        var creator = resource.ResourceName ?? resource.ResourceCode;
        _host.ResourceProperty.SetValue(resource, creator);
    }

    public void UpdateActivityInResourceBreak(string resourceCode, DateTime breakStart)
    {
        // The window runs one day from breakStart, for example from 09:00 on one day to 09:00 the
        // next. It is tested against each activity of that resource from PrepareStartTime to
        // TeardownEndTime, and the match with the earliest PrepareStartTime is taken.
        var activity = _host.Model.GetActivities(a => a.ResourceCode == resourceCode &&
                                                      TimePeriodUtil.Overlap(breakStart, breakStart.AddDays(1), a.PrepareStartTime, a.TeardownEndTime))
            .OrderBy(a => a.PrepareStartTime)
            .FirstOrDefault();
        if (activity == null) return;
        // Only that earliest match is passed back through the host; later overlapping activities
        // are not touched here.
        _host.UpdateActivityByValues(activity, activity, false);
    }

    public void RefreshBreakCalendar(string resourceCode)
    {
        var resource = _host.Model.GetResource(resourceCode);
        if (resource == null) return;
        _ = resource.GetNonWorkingInterval();
        // If there is no sync gantt view, nothing is refreshed.
        _host.SyncGanttView?.RefreshBreakCalendar(resource);
    }

    public void ResourceQuantityEditBtn_ItemClickBody(object sender, ItemClickEventArgs e)
    {
        // If no resource is selected, an info toast is shown and no command runs.
        var resourceCode = _host.SyncGanttView.GetFirstSelectedResourceCode();
        if (string.IsNullOrEmpty(resourceCode))
        {
            _host.PopupInformationNotification("SelectResourceMessage");
            return;
        }
        _host.ExecuteCommand(new ResourceEditCommand(_host.Form, _host.Model.GetResource(resourceCode)));
    }

    /// <summary>
    /// Toggles the resource property panel the same way ApplyPropertyPanelVisible toggles the
    /// activity property panel.
    /// </summary>
    public void ResourcePropertyViewBtn_CheckedChangedBody(object sender, ItemClickEventArgs e)
    {
        var pBarCheckItem = (PermissionBarCheckItem)sender;
        // The flag is false while panels change and true again only after the relayout is posted.
        _host.SaveDockLayoutFlag = false;
        _host.UpdateDockLayoutBegin();
        try
        {
            if (pBarCheckItem.Checked)
            {
                // LoadDockLayout restores a saved layout that can change every panel. The other
                // four panels' current visibility is captured here and reapplied afterwards, so
                // only the resource panel visibly changes.
                var gridDockPanelVisibility = _host.GridDockPanel.Visibility;
                var subGridDockPanelVisibility = _host.SubGridDockPanel.Visibility;
                var hybridDockPanelVisibility = _host.HybridDockPanel.Visibility;
                var propertyDockPanelVisibility = _host.PropertyDockPanel.Visibility;
                _host.LoadDockLayout();
                _host.ResourcePropertyDockPanel.Visibility = DockVisibility.Visible;
                _host.GridDockPanel.Visibility = gridDockPanelVisibility;
                _host.SubGridDockPanel.Visibility = subGridDockPanelVisibility;
                _host.HybridDockPanel.Visibility = hybridDockPanelVisibility;
                _host.PropertyDockPanel.Visibility = propertyDockPanelVisibility;
            }
            else
            {
                // The layout is saved before hiding, so a later show restores the arrangement that
                // included this panel.
                _host.SaveDockLayout();
                _host.ResourcePropertyDockPanel.Visibility = DockVisibility.Hidden;
            }
        }
        finally
        {
            _host.UpdateDockLayoutEnd();
        }

        // The relayout is posted to run after the current message.
        _host.Form.BeginInvoke(new Action(() => _host.DockManager1.ForceInitialize()));
        _host.SaveDockLayoutFlag = true;

        // The panel is filled only when shown, with the first selected resource code. Null or
        // empty codes are ignored by SetResourcePropertyControl.
        if (pBarCheckItem.Checked)
            _host.SetResourcePropertyControl(_host.SyncGanttView.GetFirstSelectedResourceCode());
    }

    public void SyncGanttAddResourceBreak(SyncGanttContextMenuTarget target)
    {
        // On failure, the try method has already shown any message, so this simply returns.
        if (!TryGetSyncGanttEditableResource(target, out var resourceCode, out var date)) return;
        _host.ExecuteCommand(new ResourceBreakAddCommand(_host.Form, _host.Model.GetResource(resourceCode), date));
    }

    public void SyncGanttEditDailyWorktime(SyncGanttContextMenuTarget target)
    {
        // A missing resource code or clicked time is ignored without a message; the delete handler
        // below has the same rule.
        if (target?.ResourceCode == null || !target.ClickedTime.HasValue) return;
        _host.ExecuteCommand(new DailyWorktimeEditCommand(_host.Form, target.ResourceCode, target.ClickedTime.Value));
    }

    public void SyncGanttDeleteDailyWorktime(SyncGanttContextMenuTarget target)
    {
        if (target?.ResourceCode == null || !target.ClickedTime.HasValue) return;
        _host.ExecuteCommand(new DailyWorktimeDeleteCommand(_host.Form, target.ResourceCode, target.ClickedTime.Value));
    }

    public void SyncGanttResourceEdit(SyncGanttContextMenuTarget target)
    {
        // Unlike the break handlers, only the model and the resource code are checked here; no
        // clicked time is needed.
        if (_host.Model == null || target?.ResourceCode == null) return;
        _host.ExecuteCommand(new ResourceEditCommand(_host.Form, _host.Model.GetResource(target.ResourceCode)));
    }

    public void SyncGanttResourceNoAutoPlanEdit(SyncGanttContextMenuTarget target)
    {
        if (_host.Model == null || target?.ResourceCode == null) return;
        _host.ExecuteCommand(new ResourceNoAutoPlanEditCommand(_host.Form, _host.Model.GetResource(target.ResourceCode)));
    }

    /// <summary>
    /// The checks run in this order. Read-only mode shows a message box. A missing model, code or
    /// time fails silently. A resource without edit access gets a toast. On every failure,
    /// resourceCode is empty and date is default.
    /// </summary>
    public bool TryGetSyncGanttEditableResource(SyncGanttContextMenuTarget target, out string resourceCode, out DateTime date)
    {
        resourceCode = string.Empty;
        date = default;
        if (!_host.IsEditable)
        {
            _host.TextExtender.ShowMessageBox(
                "NotEditableMsg",
                "Information",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information, false);
            return false;
        }
        if (_host.Model == null || target?.ResourceCode == null || !target.ClickedTime.HasValue) return false;
        if (!_host.Model.IsEditableResource(target.ResourceCode))
        {
            _host.PopupInformationNotification("AccessRightMsg");
            return false;
        }
        // The out values are set only after every check has passed.
        resourceCode = target.ResourceCode;
        date = target.ClickedTime.Value;
        return true;
    }

    private static readonly Logger _log = LogManager.GetLogger(typeof(SmartGanttForm).FullName);
}
