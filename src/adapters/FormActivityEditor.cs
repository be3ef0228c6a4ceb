/*
 * Serves both the activity and the resource edit ports by forwarding each call to SmartGanttForm,
 * to its ActivityEdit or ResourceEdit parts, or to a clipboard. It keeps no state besides the form
 * reference, and every bool result comes back unchanged from the form side. Callers therefore get
 * the form's own rules, dialogs and refreshes for each edit.
 */
using DevExpress.XtraEditors;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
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
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.ToastNotifications;

namespace SyncPlanLite.adapters;

/// <summary>
/// SmartGanttForm으로 작업·설비를 고치는 편집 통로</summary>
internal sealed class FormActivityEditor : IActivityEditor, IResourceEditor
{
    private readonly SmartGanttForm _form;

    public FormActivityEditor(SmartGanttForm form)
    {
        _form = form;
    }

    /// <summary>
    /// Move and ResizeRightX share one form method; the last argument tells a move (false) from a
    /// right-edge resize (true), and a resize always passes pressCtrl as false.
    /// </summary>
    public bool Move(Activity activity, Activity source, bool pressCtrl, string editedReason) =>
        _form.UpdateActivityByValues(activity, source, pressCtrl, editedReason, false);

    public bool ResizeRightX(Activity activity, Activity source, string editedReason) =>
        _form.UpdateActivityByValues(activity, source, false, editedReason, true);

    /// <summary>
    /// Read-only variants go to ActivityEdit instead of the form, and the read-only resize takes
    /// explicit times, a resource code and a fixed flag instead of a source activity.
    /// </summary>
    public bool MoveReadOnly(Activity activity, Activity source) =>
        _form.ActivityEdit.UpdateReadOnlyActivityByValues(activity, source);

    public bool ResizeReadOnlyRightX(Activity activity, string resourceCode, DateTime newStart, DateTime newEnd, DateTime teardownEnd, bool isFixed) =>
        _form.ActivityEdit.ResizeRightXReadOnlyActivityByValues(activity, resourceCode, newStart, newEnd, teardownEnd, isFixed);

    public void RefreshTasks() => _form.RefreshSyncGanttTasks();
    public void RefreshNodes() => _form.RefreshNodes(true, true);

    public bool Divide(List<Activity> activities) =>
        _form.ActivityEdit.ActivityDivision(activities);

    public bool DivideReadOnly(List<Activity> activities) =>
        _form.ActivityEdit.ReadOnlyActivityDivision(activities);

    public bool Crop(Activity activity, DateTime date) =>
        _form.ActivityEdit.CropActivity(activity, date);

    public bool CropReadOnly(Activity activity, DateTime date) =>
        _form.ActivityEdit.CropReadOnlyActivity(activity, date);

    public bool Delete(List<Activity> activities) =>
        _form.ActivityEdit.RemoveActivities(activities);

    /// <summary>
    /// The dialog is chosen on each call: with CenteredProperty enabled the edit happens there and
    /// pressCtrl is not used; otherwise ActivityEdit opens its own edit dialog.
    /// </summary>
    public bool ShowEditDialog(Activity activity, bool pressCtrl) =>
        _form.CenteredProperty.Enabled
            ? _form.CenteredProperty.ShowForEditDialog(activity)
            : _form.ActivityEdit.ShowActivityEditDialog(activity, pressCtrl);

    public bool SetFixed(List<Activity> activities, bool isFixed) =>
        _form.ActivityEdit.SetActivityFixed(activities, isFixed);

    public bool ShiftStartToFixed(Activity activity) =>
        _form.ActivityEdit.ShiftActivityStartToFixedActivity(activity);

    public bool ShiftStart(Activity activity) =>
        _form.ActivityEdit.ShiftActivityStart(activity);

    public bool ShiftAllStarts() => _form.ActivityEdit.ShiftAllActivityStart();

    public bool Merge() => _form.ActivityEdit.MergeActivity();

    public bool UpdateProperty(Activity activity, bool isRefresh) =>
        _form.ActivityEdit.UpdateActivityProperty(activity, isRefresh);

    public bool SortViolations() => _form.ActivityEdit.RefreshViolationActivities();

    public bool Switch(List<string> activityIds) =>
        _form.ActivityEdit.SwitchActivity(activityIds);

    /// <summary>
    /// Unlike the other edits this returns nothing, so a caller gets no success flag; target may be
    /// null.
    /// </summary>
    public void Unassign(List<Activity> activities, bool created, ActivityTimeSlot? target) =>
        _form.ActivityEdit.NodesUnassigned(activities, created, target);

    public bool MoveQuantity(List<Activity> activities) =>
        _form.ActivityEdit.ActivityQuantityMove(activities);

    public bool SetApprovalStatus(List<Activity> activities) =>
        _form.ActivityEdit.SetApprovalStatus(activities);

    public bool ChangeItemCode(Activity activity) =>
        _form.ActivityEdit.ChangeActivityItemCode(activity);

    public bool ChangeBomCoItem(Activity activity) =>
        _form.ActivityEdit.ChangeActivityBomCoItem(activity);

    /// <summary>
    /// Resource edits go to ResourceEdit, and the daily worktime edits take a resource code and a
    /// date rather than a Resource.
    /// </summary>
    public bool AddBreak(Resource resource, DateTime date) =>
        _form.ResourceEdit.AddResourceBreak(resource, date);

    public bool EditQuantity(Resource resource) =>
        _form.ResourceEdit.ResourceQuantityEdit(resource);

    public bool EditNoAutoPlan(Resource resource) =>
        _form.ResourceEdit.ResourceNoAutoPlanEdit(resource);

    public bool EditDailyWorktime(string resourceCode, DateTime pointDate) =>
        _form.ResourceEdit.EditDailyWorktime(resourceCode, pointDate);

    public bool DeleteDailyWorktime(string resourceCode, DateTime pointDate) =>
        _form.ResourceEdit.DeleteDailyWorktime(resourceCode, pointDate);

    /// <summary>
    /// The clipboard applies itself to the form, so the instance passed in is pasted, not the
    /// form's own ClipBoard.
    /// </summary>
    public bool Paste(ClipBoard clipBoard) =>
        clipBoard.Paste(_form);

    /// <summary>
    /// Replaces the form's ClipBoard reference with the given instance; nothing is copied here.
    /// </summary>
    public void RestoreClipBoard(ClipBoard original)
    {
        _form.ClipBoard = original;
    }

    public void RefreshView() => _form.RefreshSyncGanttView();
}
