using CommunityToolkit.Mvvm.Messaging;
using DevExpress.XtraBars.Docking;
using NLog;
using SyncPlanLite.application;
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.gantt.sync;
using System;
using System.Windows.Forms;

namespace SyncPlanLite.modules.property;

/// <summary>
/// 활동 속성 모듈 — 작업 계획 화면의 활동 속성 표시·편집·커밋을 담당한다.
///
/// <para><b>소유하는 책임</b></para>
/// <code>
/// | 메서드                                | 역할                                    |
/// | ------------------------------------- | --------------------------------------- |
/// | InitActivityProperty                  | 속성 컨트롤 초기화 (EditableColumns 등)  |
/// | NotifyActivityPropertyEditorInput     | 속성 에디터 입력 → 저장 버튼 활성       |
/// | CommitActivityPropertyBeforeSave      | 저장 전 속성 커밋                        |
/// | DiscardActivityPropertyPendingEdit    | 비저장 편집 폐기                         |
/// | ClearActivityProperty                 | 속성 컨트롤 비우기                       |
/// | ShowActivity(Activity)                | 선택 변경 커밋 후 속성 표시              |
/// | ApplyPropertyPanelVisible             | 속성 패널 표시/숨김                      |
/// | CommitActivityPropertyOnSelectionChange| 선택 변경 시 편집 중 속성 커밋         |
/// | SetActivityPropertyControl            | 활동 → 속성 컨트롤 값 동기화             |
/// | ActivityPropertyEdit                  | 속성 편집 → ActivityPropertyEditCommand  |
/// | RefreshActivityProperty               | 속성 창 재채움                           |
/// </code>
/// <para><b>핵심</b></para>
/// 속성 편집은 ActivityPropertyEditCommand 를 경유한다.
///
/// <para><b>방해 금지 · 정지시키면 안 되는 동작</b></para>
/// <code>
/// | 대상                                    | 의미                                                        |
/// | --------------------------------------- | ------------------------------------------------------------ |
/// | ClearActivityProperty                   | MarkShown(null) — 속성 창 비우기 시 null 동기화 유지         |
/// | CommitActivityPropertyOnSelectionChange | IsEditable/MonitoringMode/EditingActivityId 다른 활동 조건 유지|
/// </code>
/// <para><b>암묵적 계약</b></para>
/// • ShowActivity 는 CommitActivityPropertyOnSelectionChange 실행 후 SetActivityPropertyControl 로
///   진행 — 선택 변경 시 이전 편집 속성 커밋을 먼저 완료해야 함.
/// </summary>
internal sealed class ActivityPropertyModule : IActivityPropertyView
{
    /// <summary>
    /// Calls that go back through _host rather than this instance let the host decide which
    /// implementation runs.
    /// </summary>
    private readonly IActivityPropertyHost _host;

    public ActivityPropertyModule(IActivityPropertyHost host)
    {
        _host = host;
    }

    void IActivityPropertyView.Fill(Activity activity, bool setUpdated) => SetActivityPropertyControl(activity, setUpdated);

    void IActivityPropertyView.Clear(bool isLogout) => ClearActivityProperty(isLogout);

    public void InitActivityProperty()
    {
        _host.ActivityProperty.Initialize(_host.Form, _host.TextExtender, _host.SystemConfig.ActivityProperty, _host.EditableColumns, _host.ListHeigth, _host.AutoFixedOnEdit);
    }

    public void NotifyActivityPropertyEditorInput()
    {
        // Input that arrives while a save is running is ignored so the save button is not
        // re-enabled mid-save.
        if (_host.DoSaving) return;
        if (!ActivityPropertyAutoSavePolicy.ShouldEnableSaveButton(_host.Model.Dirty, _host.SystemConfig.SaveActivityPropertyOnDataSave, _host.ActivityProperty.HasUncommittedEditorInput, _host.IsEditable, _host.MonitoringMode)) return;

        // The save button is enabled by a messenger recipient; this method only announces that
        // input is pending.
        _host.Messenger.Send(new ActivityPropertyInputPending());
    }

    public bool CommitActivityPropertyBeforeSave()
    {
        // The focused editor's text is pushed into the pending edit first, otherwise a value still
        // being typed would be missed by the checks below.
        if (_host.SystemConfig.SaveActivityPropertyOnDataSave)
            _host.ActivityProperty.CommitFocusedEditor();
        if (!ActivityPropertyAutoSavePolicy.ShouldCommitOnDataSave(_host.SystemConfig.SaveActivityPropertyOnDataSave, _host.ActivityProperty.HasPendingEdit, _host.IsEditable, _host.MonitoringMode))
            return ActivityPropertyAutoSavePolicy.ShouldProceedWithDataSave(false, false, false);

        var committed = _host.ActivityProperty.TryCommitPendingEdit();
        // A failed commit or an edit still pending after the commit can stop the data save.
        return ActivityPropertyAutoSavePolicy.ShouldProceedWithDataSave(true, committed, _host.ActivityProperty.HasPendingEdit);
    }

    public void DiscardActivityPropertyPendingEdit()
    {
        // Pending edits are discarded only when the policy permits it for the current
        // save-on-data-save setting.
        if (!ActivityPropertyAutoSavePolicy.ShouldDiscardUncommittableEdit(_host.SystemConfig.SaveActivityPropertyOnDataSave)) return;
        _host.ActivityProperty.DiscardPendingEdit();
    }

    public void ClearActivityProperty(bool isLogout = false)
    {
        // 편집 버퍼도 함께 비운다.
        _host.ActivityProperty.ClearEditBuffer();
        _host.ActivityProperty.SetInitValue();
        // The view model is told that nothing is shown, so a later fill of any activity is not
        // mistaken for a repeat.
        _host.ActivityPropertyViewModel.MarkShown(null);
    }

    public void ShowActivity(Activity activity)
    {
        // 선택이 바뀌기 직전에 편집 중이던 속성을 먼저 커밋한다.
        _host.CommitActivityPropertyOnSelectionChange(activity);
        SetActivityPropertyControl(activity);
    }

    public void ApplyPropertyPanelVisible(bool visible)
    {
        // 중앙 슬롯이 체크를 조용히 해제하는 동안에는 토글을 무시한다.
        if (_host.CenteredProperty.SuppressingPropertyViewToggle) return;
        // 중앙에 떠 있던 패널은 먼저 원래 위치로 되돌린다.
        _host.CenteredProperty.RestoreFromFloat(false);
        _host.SaveDockLayoutFlag = false;
        _host.UpdateDockLayoutBegin();
        try
        {
            if (visible)
            {
                var gridDockPanelVisibility = _host.GridDockPanel.Visibility;
                var subGridDockPanelVisibility = _host.SubGridDockPanel.Visibility;
                var hybridDockPanelVisibility = _host.HybridDockPanel.Visibility;
                var resourcePropertyDockPanelVisibility = _host.ResourcePropertyDockPanel.Visibility;
                _host.LoadDockLayout();
                _host.PropertyDockPanel.Visibility = DockVisibility.Visible;
                _host.GridDockPanel.Visibility = gridDockPanelVisibility;
                _host.SubGridDockPanel.Visibility = subGridDockPanelVisibility;
                _host.HybridDockPanel.Visibility = hybridDockPanelVisibility;
                _host.ResourcePropertyDockPanel.Visibility = resourcePropertyDockPanelVisibility;
            }
            else
            {
                _host.SaveDockLayout();
                _host.PropertyDockPanel.Visibility = DockVisibility.Hidden;
            }
        }
        finally
        {
            _host.UpdateDockLayoutEnd();
        }
        _host.Form.BeginInvoke(new Action(() => _host.DockManager1.ForceInitialize()));
        _host.SaveDockLayoutFlag = true;
    }

    /// <summary>
    /// 새 Target 을 채우기 전, 다른 활동을 편집 중이던 속성을 커밋한다.
    /// </summary>
    public void CommitActivityPropertyOnSelectionChange(Activity target)
    {
        // A null target skips the commit, so clearing the selection never commits a pending edit.
        if (target == null) return;
        if (_host.SystemConfig.SaveActivityPropertyOnDataSave)
            _host.ActivityProperty.CommitFocusedEditor();
        if (!ActivityPropertyAutoSavePolicy.ShouldCommitOnSelectionChange(_host.SystemConfig.SaveActivityPropertyOnDataSave, _host.ActivityProperty.HasPendingEdit, _host.IsEditable, _host.MonitoringMode, _host.ActivityProperty.EditingActivityId, target.Id))
            return;

        // The result is ignored; a failed commit does not stop the new activity from being shown.
        _host.ActivityProperty.TryCommitPendingEdit();
    }

    public void SetActivityPropertyControl(Activity activity, bool setUpdated = true)
    {
        var editable = _host.Model.IsEditableResource(activity.ResourceCode);
        var isApprove = _host.Model.IsApprovalStatus(activity.ApprovalStatus);
        var dictionary = _host.Model.GetBorDictionary(activity);
        // IsUpdate is false while values are written so the fill is not mistaken for user edits,
        // and true again afterwards; with setUpdated false the flag is left as it was.
        if (setUpdated) _host.ActivityProperty.IsUpdate = false;
        var activityName = activity.ItemName ?? "";
        // The fields are editable only when the screen is editable, the user may edit the
        // activity's resource, and the approval status allows it.
        _host.ActivityProperty.SetValue(activity, activityName, dictionary, _host.IsEditable && editable && isApprove);
        if (setUpdated) _host.ActivityProperty.IsUpdate = true;
        _host.ActivityPropertyViewModel.MarkShown(activity.Id);
    }

    /// <summary>
    /// 속성 편집을 ActivityPropertyEditCommand 로 실행하고, 이전 상태가 기록됐는지 돌려준다.
    /// </summary>
    public bool ActivityPropertyEdit(Activity activity, bool isRefresh)
    {
        var command = new ActivityPropertyEditCommand(_host.Form, activity, isRefresh);
        _host.ExecuteCommand(command);
        // An empty PrevState means the command recorded no previous state, so the caller treats
        // the edit as having changed nothing.
        return command.PrevState.Count > 0;
    }

    public void RefreshActivityProperty()
    {
        // 동기 간트에서 선택된 활동으로 속성을 다시 채운다.
        var activity = _host.GetSyncGanttSelectedActivity();
        if (activity == null) return;
        _host.SetActivityPropertyControl(activity, false);
    }

    public void RefreshActivityProperty(long activityId)
    {
        // 식별자로 활동을 찾아 속성을 다시 채운다.
        var activity = _host.Model.GetActivityById(activityId);
        if (activity == null)
        {
            // 활동이 없으면 속성 창을 비운다.
            _host.ClearActivityProperty();
            return;
        }
        _host.SetActivityPropertyControl(activity, false);
    }

    private static readonly NLog.Logger _log = NLog.LogManager.GetLogger(typeof(SmartGanttForm).FullName);
}
