/*
 * Adapters that let the application's ports act through SmartGanttForm: popup notifications,
 * message dialogs, text lookup, plan session state, ribbon permissions, undo redraws and gantt
 * viewport moves. Each holds the form or a factory delegate and forwards calls. The delegate-based
 * ones fetch the extender or view again on every call, so they follow whatever the form holds at
 * that moment. FormPlanSession builds its notification and dialog services on first use and then
 * reuses them. FormDialogService wraps TextExtenderDialogService for text dialogs and sends the
 * resource assignment confirmation to the form.
 */
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using DevExpress.XtraBars.ToastNotifications;
using DevExpress.XtraEditors;
using SmartGanttConfiguration;
using SyncGantt;
using SyncPlanLite.application;
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.modules;
using SyncPlanLite.ports;
using SyncPlanLite.util;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.view.form;
using SyncPlanLite.viewmodel;

namespace SyncPlanLite.adapters;

/// <summary>
/// 폼의 팝업 알림을 띄우는 통로.
/// </summary>
public sealed class FormNotificationService : INotificationService
{
    private readonly SmartGanttForm _form;

    public FormNotificationService(SmartGanttForm form)
    {
        _form = form;
    }

    public void Information(string contentTextId) => _form.PopupInformationNotification(contentTextId);
    /// <summary>
    /// Warning's second body id defaults to empty; all text ids pass to the form as given.
    /// </summary>
    public void Warning(string contentTextId, string body2TextId = "") => _form.PopupWarningNotification(contentTextId, body2TextId);
    public void Error(string contentTextId) => _form.PopupErrorNotification(contentTextId);
    public void RefreshCompleted(string gridId, string gridName, int rowCount) => _form.PopupRefreshCompletedNotification(gridId, gridName, rowCount);
    public void SaveCompleted(string gridId, string gridName, int affected) => _form.PopupSaveCompletedNotification(gridId, gridName, affected);
}

/// <summary>TextExtender 기반 확인 창</summary>
public sealed class TextExtenderDialogService : IDialogService
{
    /// <summary>
    /// A factory rather than an instance, so each call uses the extender that is current at that
    /// time.
    /// </summary>
    private readonly Func<ControlTextExtender> _extender;

    public TextExtenderDialogService(Func<ControlTextExtender> extender)
    {
        _extender = extender;
    }

    public DialogAnswer Show(string textId, string captionId, DialogButtons buttons, DialogIcon icon,
        bool doNotShowCheckbox = false, object[] args = null) =>
        _extender().ShowMessageBox(textId, captionId, buttons, icon, doNotShowCheckbox, args);

    public DialogAnswer ShowError(string textId, string exceptionMessage = "", string captionId = "Error",
        bool doNotShowCheckbox = false) =>
        _extender().ShowErrorMessageBox(textId, exceptionMessage, captionId, doNotShowCheckbox);

    /// <summary>
    /// ShowText skips the extender: the text and caption are shown as given, not looked up by id.
    /// </summary>
    public DialogAnswer ShowText(string text, string caption, DialogButtons buttons, DialogIcon icon) =>
        XtraMessageBox.Show(text, caption, buttons, icon);

    /// <summary>설비 배정 확인은 폼이 띄우므로(FormDialogService) 이 통로는 쓰지 않는다</summary>
    public bool ConfirmResourceAssignment() =>
        throw new NotSupportedException("설비 배정 확인 창은 폼이 띄운다(FormDialogService)");
}

/// <summary>TextExtender로 문구를 찾는 통로</summary>
public sealed class TextExtenderTextService : ITextService
{
    private readonly Func<ControlTextExtender> _extender;

    public TextExtenderTextService(Func<ControlTextExtender> extender)
    {
        _extender = extender;
    }

    public string Get(string key) => _extender().GetString(key);

    /// <summary>
    /// Looks up the pattern by key, then fills its placeholders; a pattern "{0} rows" with args 3
    /// gives "3 rows", and a placeholder index past the args throws FormatException.
    /// </summary>
    public string Format(string key, params object[] args) =>
        string.Format(_extender().GetString(key), args);
}

/// <summary>폼의 TextExtender로 확인 창을 띄우고 설비 배정 확인은 폼에 맡기는 통로</summary>
public sealed class FormDialogService : IDialogService
{
    private readonly SmartGanttForm _form;
    private readonly TextExtenderDialogService _text;

    public FormDialogService(SmartGanttForm form)
    {
        _form = form;
        // The lambda reads form.TextExtender on each call, so an extender the form sets later is
        // still used.
        _text = new TextExtenderDialogService(() => form.TextExtender);
    }

    public DialogAnswer Show(string textId, string captionId, DialogButtons buttons, DialogIcon icon,
        bool doNotShowCheckbox = false, object[] args = null) =>
        _text.Show(textId, captionId, buttons, icon, doNotShowCheckbox, args);

    public DialogAnswer ShowError(string textId, string exceptionMessage = "", string captionId = "Error",
        bool doNotShowCheckbox = false) =>
        _text.ShowError(textId, exceptionMessage, captionId, doNotShowCheckbox);

    public DialogAnswer ShowText(string text, string caption, DialogButtons buttons, DialogIcon icon) =>
        _text.ShowText(text, caption, buttons, icon);

    /// <summary>
    /// This is the only member that goes to the form directly; all other dialogs pass through the
    /// text service.
    /// </summary>
    public bool ConfirmResourceAssignment() => _form.ShowResourceAssignmentConfirmation();
}

/// <summary>
/// SmartGanttForm을 계획 세션으로 여는 통로.
/// </summary>
public sealed class FormPlanSession : IPlanSession
{
    private readonly SmartGanttForm _form;
    /// <summary>
    /// Both services are created on first access through ??=, and the same instance is returned
    /// afterwards.
    /// </summary>
    private INotificationService _notifications;
    private IDialogService _dialogs;

    public FormPlanSession(SmartGanttForm form)
    {
        _form = form;
    }

    public GanttModel Model => _form.Model;
    public SystemConfiguration SystemConfig => _form.SystemConfig;
    public UserConfiguration UserConfig => _form.UserConfig;
    public INotificationService Notifications => _notifications ??= new FormNotificationService(_form);
    public IDialogService Dialogs => _dialogs ??= new FormDialogService(_form);
    /// <summary>
    /// IsEditable reads the form's IsEditableForSession; the other flags map to form properties of
    /// the same name.
    /// </summary>
    public bool IsEditable => _form.IsEditableForSession;
    public bool MonitoringMode => _form.MonitoringMode;
    public bool AutoFixedOnEdit => _form.AutoFixedOnEdit;
    public bool AutoFixedOnFixStartTime => _form.AutoFixedOnFixStartTime;
    public bool ActivityFixedEndTime => _form.ActivityFixedEndTime;

    public void SetModified(bool modified) => _form.SetModifyMode(modified);
}

/// <summary>리본 권한 상태를 고치는 통로</summary>
internal sealed class FormRibbonStateUpdater : IRibbonStateUpdater
{
    private readonly SmartGanttForm _form;

    public FormRibbonStateUpdater(SmartGanttForm form)
    {
        _form = form;
    }

    /// <summary>
    /// Both calls go to the form's AccessModule with the same permission and use type.
    /// </summary>
    public void UpdateRibbon(Permission permission, ControlUseType useType) =>
        _form.AccessModule.UpdateRibbon(permission, useType);

    public void SetEnabledControl(Permission permission, ControlUseType useType) =>
        _form.AccessModule.SetEnabledControl(permission, useType);
}

/// <summary>실행 취소가 닦는 화면들</summary>
internal sealed class FormUndoView : IUndoView
{
    private readonly SmartGanttForm _form;

    public FormUndoView(SmartGanttForm form)
    {
        _form = form;
    }

    public void ActivityRemoved(Activity activity)
    {
        // The gantt node is keyed by the activity Id as a string, and the grid row is removed as
        // well.
        _form.SyncGantt.DeleteNode(activity.Id.ToString());
        _form.RemoveGridRow(activity);
    }

    public void ActivityRestored(Activity activity)
    {
        // The label is set before the branch so that an upserted task carries it; a removed
        // activity or a removed task loses its node instead.
        _form.SetDisplayLabel(activity);
        if (activity.Removed || activity.TaskRemoved)
        {
            _form.SyncGantt.DeleteNode(activity.Id.ToString());
        }
        else
        {
            _form.SyncGantt.UpsertTask(activity);
        }
    }

    public void RemovePrecedence(Precedence precedence)
    {
        // Removes the precedence from the gantt and, by its Id, from the form.
        _form.SyncGantt.RemovePrecedence(precedence);
        _form.RemovePrecedence(precedence.Id);
    }

    public void PrecedenceRestored(Precedence precedence)
    {
        // Only the gantt gets the precedence back here.
        _form.SyncGantt.AddPrecedence(precedence);
    }

    public void ResourceRestored(Resource resource)
    {
        // Both the resource row and its break calendar are redrawn.
        _form.SyncGantt.RefreshResource(resource);
        _form.SyncGantt.RefreshBreakCalendar(resource);
    }

    public void EndRestore(bool activityRestored, bool unassignedCrossed, IEnumerable<Activity> restoredActivities)
    {
        // Crossing the unassigned area redraws the whole view; otherwise restored activities only
        // get their colors reapplied. With activityRestored true and unassignedCrossed false the
        // result is colors plus violations; with both true, a full redraw plus violations; with
        // only unassignedCrossed, a full redraw alone.
        if (unassignedCrossed)
        {
            _form.RefreshSyncGanttView();
        }
        else if (activityRestored)
        {
            _form.ApplySyncGanttTaskColors();
        }

        if (activityRestored)
        {
            _form.RefreshSyncGanttViolations(restoredActivities);
        }
    }
}

/// <summary>IGanttViewport — 간트 화면으로 부리는 뷰포트 통로</summary>
internal sealed class SyncGanttViewport : IGanttViewport
{
    /// <summary>
    /// A factory, so every member asks for the current view when it is called.
    /// </summary>
    private readonly Func<SyncPlanLite.view.control.gantt.sync.SyncGanttView> _view;

    public SyncGanttViewport(Func<SyncPlanLite.view.control.gantt.sync.SyncGanttView> view)
    {
        _view = view;
    }

    private SyncPlanLite.view.control.gantt.sync.SyncGanttView View => _view();

    /// <summary>
    /// The first date of the view's current range is taken as the visible start.
    /// </summary>
    public DateTime VisibleStart => View.GetCurrentViewDates().Item1;
    public string FirstVisibleResourceCode => View.GetFirstVisibleResourceCode();

    public bool MoveDate(DateTime date) => View.MoveDate(date);
    public bool ScrollToResourceRow(string resourceCode) => View.ScrollToResourceRow(resourceCode);
    public void ZoomInTimeScale() => View.ZoomInTimeScale();
    public void ZoomOutTimeScale() => View.ZoomOutTimeScale();
    public int ZoomInFactor() => View.ZoomInFactor();
    public int ZoomOutFactor() => View.ZoomOutFactor();

    /// <summary>
    /// Resets the zoom, then reads the factor back from the view, so the caller gets the value the
    /// view settled on.
    /// </summary>
    public int ResetZoomFactor()
    {
        View.ResetZoomFactor();
        return View.ZoomFactor;
    }

    public void ChangeRowHeight(int delta) => View.SetRowHeight(delta);

    public void FitDateRangeIntoView(DateTime start, DateTime end, TimeSpan margin) =>
        View.FitDateRangeIntoView(start, end, margin);

    public bool IsTaskInView(string activityId) => View.IsTaskInView(activityId);
    public void MarkTask(string activityId) => View.MarkingNode(activityId);

    public void SetPointerMode() => View.SetPointerMode();
    public void SetPanningMode() => View.SetPanningMode();
    public void SetLinkMode() => View.SetLinkMode();

    /// <summary>
    /// Only these two use ?., so with no view they do nothing; the other members dereference the
    /// view directly.
    /// </summary>
    public void SetHideNonWorking(bool hide) => _view()?.SetHideNonWorking(hide);
    public void SetShowHiddenSeams(bool show) => _view()?.SetShowHiddenSeams(show);
}
