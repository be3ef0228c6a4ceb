/*
 * Carries out the planner's edit commands on schedule activities: update, resize, delete, divide,
 * crop, merge, swap, move quantity, unassign, shift earlier, change item, and set the fixed flag
 * or approval status. It also runs the refreshes, precedence copying, message text and dialog
 * set-up that those commands share. Nearly every call, including calls to this class's own public
 * methods, goes through the IEditHost, which supplies the model, session, configuration and views.
 * Most commands follow the same order: check resource edit rights and approval status, show a
 * dialog, call SetModifyMode(true), and change the activity and its Updated, Removed or
 * TaskRemoved flags. When SaveUserEdits is on, they then record an edit reason, and finally they
 * refresh the nodes, Gantt tasks and grid. Most exceptions are logged, and many are also shown in
 * an error box.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraSplashScreen;
using NLog;
using SmartGanttConfiguration;
using SmartGanttConfiguration.system;
using SmartGanttConfiguration.util;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view.form;

namespace SyncPlanLite.application;

internal sealed class ActivityEditService
{
    /// <summary>
    /// The logger is named after SmartGanttForm's full type name, so these entries appear under
    /// that form's logger and not under this class.
    /// </summary>
    private static readonly Logger _log = LogManager.GetLogger(typeof(SmartGanttForm).FullName);

    /// <summary>
    /// Every model, session, configuration and view access goes through this host. Calls to this
    /// class's own public methods are also routed through it rather than made directly.
    /// </summary>
    private readonly IEditHost _host;

    public ActivityEditService(IEditHost host) => _host = host;

    /// <summary>
    /// The activity is passed as both target and source, so it is re-placed with its own current
    /// resource, start, end and fixed flag. Modify mode is switched on before the null check, even
    /// when nothing is then updated.
    /// </summary>
    public bool UpdateReadOnlyActivity(Activity? activity, bool pressCtrlKey = true)
    {
        try
        {
            _host.SetModifyMode(true);
            if (activity == null) return false;
            return _host.UpdateReadOnlyActivityByValues(activity, activity);
        }
        catch (Exception e)
        {
            _log.Error($"UpdateReadOnlyActivity Exception {e}");
            _host.TextExtender.ShowErrorMessageBox("EditErrorMsg", e.Message, "Error", false);
            return false;
        }
    }

    public bool UpdateReadOnlyActivityByValues(Activity? target, Activity source)
    {
        if (target == null) return false;

        try
        {
            _host.SetModifyMode(true);
            // Only the resource code, start, end and fixed flag are taken from the source. The
            // entity works out the rest with the session.
            target.UpdateReadOnlyActivityByValues(_host.Session, source.ResourceCode, source.StartTime, source.EndTime, source.IsFixed);
        }
        catch (Exception e)
        {
            _log.Error($"UpdateReadOnlyActivityByValues Exception {e}");
            _host.TextExtender.ShowErrorMessageBox("EditErrorMsg", e.Message, "Error", false);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Moves the right edge of a read-only activity. Unlike the normal resize, the caller supplies
    /// the resource, start, end, teardown end and fixed flag explicitly.
    /// </summary>
    public bool ResizeRightXReadOnlyActivityByValues(Activity? target, string newResourceCode, DateTime newStart, DateTime newEnd, DateTime teardownEnd, bool isFixed)
    {
        if (target == null) return false;

        try
        {
            _host.SetModifyMode(true);
            target.UpdateReSizeRightXReadOnlyByValues(_host.Session, newResourceCode, newStart, newEnd, teardownEnd, isFixed);
        }
        catch (Exception e)
        {
            _log.Error($"ResizeRightXReadOnlyActivityByValues Exception {e}");
            _host.TextExtender.ShowErrorMessageBox("EditErrorMsg", e.Message, "Error", false);
            return false;
        }

        return true;
    }

    public bool RemoveActivities(List<Activity> activityList)
    {
        // An empty selection stops the command before any rights check or confirmation is shown.
        if (activityList.Count <= 0)
        {
            _host.TextExtender.ShowMessageBox("PleaseSelectDeleteActivity", "Information", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return false;
        }

        // Builds the distinct resource codes of the selection. OfType<string> drops null codes, so
        // for codes A, A, null, B the array is A, B.
        string[] resourceCodes = activityList.Select(a => a.ResourceCode).OfType<string>().Select(a => a).GroupBy(a => a).Select(a => a.Key).ToArray();

        // If any one resource is not editable, the whole delete is refused. Nothing is removed.
        if (!_host.Model.IsEditableResources(resourceCodes))
        {
            _host.PopupInformationNotification("AccessRightMsg");
            return false;
        }

        // The confirmation shows how many entries were selected. Cancel returns false and changes
        // nothing.
        if (_host.TextExtender.ShowMessageBox($"{activityList.Count}개 작업을 삭제하시겠습니까?", "ActivityDeleteMenu", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, false, null) == DialogResult.OK)
        {
            _host.SetModifyMode(true);

            // Consumes the caller's list: each pass takes the first entry and removes every entry
            // with the same Id. An activity selected twice is handled once, and the list ends up
            // empty.
            while (activityList.Count > 0)
            {
                var activity = activityList.First();
                activityList.RemoveAll(a => a.Id == activity.Id);

                if (activity != null)
                {
                    if (activity.ReadOnly)
                    {
                        // Read-only activities are skipped unless the login user's LoginId is
                        // "admin". They have already been taken off the list, so the loop still
                        // ends.
                        if (_host.Model.LoginUser?.LoginId != "admin") continue;
                    }

                    // The Gantt node is deleted first. The precedences, the removal flags and the
                    // grid row follow, so no link to the deleted bar is left behind.
                    _host.SyncGantt?.DeleteNode(activity.Id.ToString());

                    _host.RemoveActivityPrecedences(activity);
                    activity.Removed = true;
                    activity.TaskRemoved = true;
                    _host.RemoveGridRow(activity);

                    if (_host.SystemConfig.SaveUserEdits)
                        activity.SetEdited("Delete");
                }
            }

            return true;
        }

        return false;
    }

    public void NodesUnassigned(List<Activity> activities, bool created, ActivityTimeSlot? target = null)
    {
        var modifiedAct = false;

        // The |= operator evaluates the right side every time, so each activity is processed even
        // after an earlier one has already returned true.
        activities.ForEach(a => { modifiedAct |= _host.NodeUnassigned(a, created, target); });

        // The three refreshes run only if at least one activity was actually moved to unassigned.
        if (!modifiedAct) return;

        _host.RefreshNodes();

        _host.RefreshSyncGanttView();

        _host.RefreshGrid();
    }

    public bool RefreshViolationActivities()
    {
        // Only violating activities on editable resources are collected. Activities on resources
        // the user may not edit are never re-placed.
        var violationActivities = _host.Model.GetActivities(a => a.IsViolation && _host.Model.IsEditableResource(a.ResourceCode));

        if (!violationActivities.Any())
        {
            _host.PopupInformationNotification("NoSortActivity");
            return false;
        }

        // The query is rerun after every fix, because re-placing one activity can clear or create
        // violations on others. Activities that UpdateActivityByValues refuses are skipped on later
        // passes.
        var skipped = new HashSet<long>();
        // Each pass re-places the first remaining activity at its own values. It then recomputes
        // its violation flag before querying again, so the next pass sees the updated state.
        while (violationActivities.Any())
        {
            var act = violationActivities.First();

            if (!_host.UpdateActivityByValues(act, act)) skipped.Add(act.Id);
            _host.Model.CheckViolation(act);

            violationActivities = _host.Model.GetActivities(a => a.IsViolation && _host.Model.IsEditableResource(a.ResourceCode) && !skipped.Contains(a.Id));
        }

        // Only updated, added or refresh-flagged nodes are relabelled, and the Gantt tasks and
        // grid are redrawn once after all passes.
        _host.RefreshNodes();
        _host.RefreshSyncGanttTasks();
        _host.RefreshGrid();
        return true;
    }

    /// <summary>
    /// 읽기전용 작업을 입력된 수량으로 분할한다.
    /// </summary>
    /// <param name="activities">Activity List.</param>
    /// <returns>분할되었으면 TRUE.</returns>
    public bool ReadOnlyActivityDivision(List<Activity> activities)
    {
        // Only the first selected activity is divided. Any others in the list are ignored.
        var activity = activities.FirstOrDefault();

        if (activity is null)
        {
            _host.TextExtender.ShowMessageBox("TryAgainAfterReSearchingMessage", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning, false, null);
            return false;
        }

        var result = false;

        var maxQuantity = activity.Quantity;
        var tempQuantity = decimal.One;
        // Proposes half the quantity when it is above 1, otherwise 1. A quantity of 10 proposes 5;
        // a quantity of 0.5 proposes 1.
        if (maxQuantity > 1) tempQuantity = maxQuantity / 2;

        using var quantityDivisionForm = _host.NewQuantityDivisionForm(activity.ItemCode, [activity], tempQuantity);
        if (quantityDivisionForm.ShowDialog() == DialogResult.OK)
        {
            // The new read-only piece gets the next free Id, one above the model's current
            // maximum. It also gets the first quantity entered in the dialog.
            var newId = _host.Model.GetMaxActivityId() + 1;
            var newActivity = activity.DivisionReadOnlyActivity(newId, quantityDivisionForm.Quantities[0]);
            // Both pieces share a split group key, which is used to highlight them together in the
            // Gantt after the view is rebuilt.
            var splitKey = SmartGanttForm.AssignSplitGroupKey(activity, newActivity);

            _host.Model.Activities.Add(newActivity);

            _host.RefreshSyncGanttView();

            _host.SyncGantt.HighlightSplitSet(splitKey);

            result = true;
        }

        // The grid is refreshed whether the dialog was confirmed or cancelled.
        _host.RefreshGrid();

        return result;
    }

    public bool ActivityDivision(List<Activity> activities)
    {
        // Checks run in this order: a non-empty selection, then the first activity not read-only,
        // then rights on every selected resource, then whether the model allows a split.
        if (activities is null || activities.Count == 0)
        {
            _host.TextExtender.ShowMessageBox("SelectTwoActivityMessage", "Information", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return false;
        }

        var activity = activities.First();

        if (activity.ReadOnly)
        {
            _host.PopupInformationNotification("PlanStartTimeBeforeActivityNotEdit");
            return false;
        }

        string[] resourceCodes = activities.Select(a => a.ResourceCode).OfType<string>().Distinct().ToArray();

        if (!_host.Model.IsEditableResources(resourceCodes))
        {
            _host.PopupInformationNotification("AccessRightMsg");
            return false;
        }

        if (!_host.Model.IsSplittable(activity))
        {
            _host.TextExtender.ShowMessageBox("UnableDivisionMessage", "UnableDivision", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return false;
        }

        var result = false;

        var maxQuantity = activity.Quantity;
        var tempQuantity = decimal.One;

        // With two or more selected, the second activity only supplies a suggested quantity. Only
        // the first activity is ever divided.
        if (activities.Count > 1)
        {
            var second = activities[1].ProcessTime;
            var first = activity.ProcessTime;

            // Scales the quantity by the ratio of the process times when the second is shorter.
            // For quantity 100 and process times 60 and 15, the suggestion is 100 × 15/60 = 25.
            // Otherwise it stays 1.
            if (first > decimal.Zero && maxQuantity > decimal.Zero && second < first) tempQuantity = maxQuantity * (second / first);
        }
        else
        {
            // 기본값 설정
            if (maxQuantity > 1) tempQuantity = maxQuantity / 2;
        }

        using (var quantityDivisionForm = _host.NewQuantityDivisionForm(activity.ItemCode, [activity], tempQuantity))
        {
            if (quantityDivisionForm.ShowDialog() == DialogResult.OK)
            {
                // The first dialog quantity stays on the original activity, and the second goes to
                // the new piece created by DivisionNode.
                DivisionNode(activity, quantityDivisionForm.Quantities[0], quantityDivisionForm.Quantities[1]);
                result = true;
            }

            // The grid is refreshed even when the dialog was cancelled, and the result reports
            // whether a division happened.
            _host.RefreshGrid();
            return result;
        }
    }

    /// <summary>
    /// 작업자원 간 물량을 이동한다.
    /// </summary>
    /// <param name="activities">작업들.</param>
    /// <returns>성공이면 TRUE.</returns>
    public bool ActivityQuantityMove(List<Activity> activities)
    {
        // Unlike the other commands, null resource codes are kept here, so a null code is passed
        // to the rights check as one of the groups.
        string[] resourceCodes = activities.Select(a => a.ResourceCode).GroupBy(a => a)
            .Select(a => a.Key).ToArray();

        if (!_host.Model.IsEditableResources(resourceCodes))
        {
            _host.PopupInformationNotification("AccessRightMsg");
            return false;
        }

        // The model decides whether the quantities of these activities may be redistributed. The
        // message states that only activities with the same item and process qualify.
        if (!_host.Model.IsQuantityMovable(activities))
        {
            _host.TextExtender.ShowMessageBox("물량 이동 가능한 작업이 아닙니다. (같은 아이템, 공정인 작업만 물량 이동이 가능합니다.)", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return false;
        }

        var activity = activities.First();
        if (activity is null)
        {
            _host.TextExtender.ShowMessageBox("TryAgainAfterReSearchingMessage", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning, false, null);
            return false;
        }

        // The dialog starts at 1 and returns one quantity per activity. Quantities[i] belongs to
        // activities[i] in the order of the list.
        using var quantityDivisionForm = _host.NewQuantityDivisionForm(activity.ItemCode, activities, decimal.One);

        if (quantityDivisionForm.ShowDialog() == DialogResult.OK)
        {
            _host.SetModifyMode(true);

            var activityCount = activities.Count;
            for (int i = 0; i < activityCount; i++)
            {
                var currentActivity = activities[i];
                currentActivity.SetQuantity(quantityDivisionForm.Quantities[i]);
                // An activity given zero quantity is flagged removed, both as an activity and as a
                // Gantt task. Any other quantity only flags it updated.
                if (quantityDivisionForm.Quantities[i] == 0)
                {
                    currentActivity.Removed = true;
                    currentActivity.TaskRemoved = true;
                }
                else
                {
                    currentActivity.Updated = true;
                }
            }

            // For each resource, only the surviving activity with the earliest prepare start is
            // re-placed, with pressCtrlKey false. A resource with two moved activities gets one
            // update call.
            activities
                .Where(a => !a.Removed)
                .OrderBy(a => a.PrepareStartTime)
                .GroupBy(a => a.ResourceCode).Select(a => a.First())
                .ToList().ForEach(a => { _host.UpdateActivityByValues(a, a, false); });

            _host.RefreshGrid();
            _host.RefreshSyncGanttView();
            return true;
        }

        return false;
    }

    public bool CropActivity(Activity activity, DateTime date)
    {
        // Same gate order as the other edit commands: read-only first, then resource rights, then
        // approval status, then whether the model allows a split.
        if (activity.ReadOnly)
        {
            _host.PopupInformationNotification("PlanStartTimeBeforeActivityNotEdit");
            return false;
        }

        if (!_host.Model.IsEditableResource(activity.ResourceCode))
        {
            _host.PopupInformationNotification("AccessRightMsg");
            return false;
        }

        if (!_host.Model.IsApprovalStatus(activity.ApprovalStatus))
        {
            _host.PopupInformationNotification("AccessRightMsg");
            return false;
        }

        if (!_host.Model.IsSplittable(activity))
        {
            _host.TextExtender.ShowMessageBox("UnableDivisionMessage", "UnableDivision", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            return false;
        }

        // Shows the warning itself and returns true when the cut time falls in the prepare or
        // teardown period. Callers only need to return.
        bool InPrepareOrTeardown(DateTime cut)
        {
            if (!activity.IsPrepareTime(cut) && !activity.IsTeardownTime(cut))
                return false;
            _host.TextExtender.ShowMessageBox("작업 준비/정리시간을 자를 수 없습니다.", "자르기 불가능", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return true;
        }

        if (InPrepareOrTeardown(date))
            return false;

        using var form = _host.GetModifyStartEndTimeForm(date);
        if (form.ShowDialog() == DialogResult.OK)
        {
            // The user may change the cut time in the dialog, so the prepare/teardown check is
            // repeated for the time actually used.
            date = form.StartTime;
            if (InPrepareOrTeardown(date))
                return false;
            // Computes the quantity from the cut time to EndTime, which becomes the new piece. For
            // quantity 100 where 30 falls after the cut, the original keeps 70 and the new piece
            // gets 30.
            var result = _host.Model.GetActivityQuantityByDateTime(activity, date, activity.EndTime, RoundingModeCriteria.스케줄결과, 1);
            DivisionNode(activity, activity.Quantity - result, result);

            _host.RefreshGrid();
            return true;
        }

        return false;

    }

    /// <summary>
    /// Crops a read-only activity. No rights, approval or prepare/teardown checks are made, and the
    /// model decides the quantity before the cut time.
    /// </summary>
    public bool CropReadOnlyActivity(Activity activity, DateTime date)
    {
        using var form = _host.GetModifyStartEndTimeForm(date);
        if (form.ShowDialog() == DialogResult.OK)
        {
            date = form.StartTime;
            var quantity = activity.GetQuantityByDateTime(date);
            var newId = _host.Model.GetMaxActivityId() + 1;
            // The new read-only piece gets the next free Id and starts at the cut time chosen in
            // the dialog.
            var newReadonlyActivity = activity.DivisionReadOnlyActivity(newId, quantity, date);

            _host.Model.Activities.Add(newReadonlyActivity);
            _host.RefreshGrid();
            return true;
        }

        return false;

    }

    /// <summary>
    /// A replication activity is redirected to its origin, so the dialog always edits the main
    /// activity. A missing origin returns false.
    /// </summary>
    public bool ShowActivityEditDialog(Activity? activity, bool pressCtrlKey = false)
    {
        if (activity == null) return false;

        if (activity.IsReplicationActivity())
        {
            activity = _host.Model.GetActivityById(activity.OriginId);
            if (activity == null) return false;
        }

        // The dialog edits a clone, so the model's activity stays unchanged unless the dialog is
        // confirmed and its values are applied.
        var clone = (Activity)activity.Clone();

        return _host.ShowEditDialogForClone(activity, clone, pressCtrlKey, true, true, false, out _);
    }

    public bool MergeActivity()
    {
        // The criterion and targets are chosen beforehand through the host's
        // MergeCriterionActivity and MergeTargetActivities properties. Without them nothing
        // happens.
        if (_host.MergeCriterionActivity == null || _host.MergeTargetActivities == null ||
            _host.MergeTargetActivities.Count <= 0)
            return false;

        var mergeCriterionActivity = _host.MergeCriterionActivity;
        var mergeTargetActivities = _host.MergeTargetActivities;

        string[] resourceCodes = mergeTargetActivities.Select(a => a.ResourceCode).GroupBy(a => a).Select(a => a.Key).ToArray();

        // Rights are required on the criterion's resource and on every target resource, and the
        // criterion's approval status must allow editing.
        if (!(
                _host.Model.IsEditableResource(mergeCriterionActivity.ResourceCode)
                && _host.Model.IsEditableResources(resourceCodes)
                && _host.Model.IsApprovalStatus(mergeCriterionActivity.ApprovalStatus)
        ))
        {
            _host.PopupInformationNotification("AccessRightMsg");
            return false;
        }

        if (!_host.Model.IsMergeable(_host.SystemConfig.MergeCriteriaColumn, _host.SystemConfig.MergeCriteriaMakeQuantity,
                mergeCriterionActivity, mergeTargetActivities))
        {
            // Shows an O/X line per merge criterion and clears the merge selection. The next merge
            // then has to be set up again from the start.
            _host.TextExtender.ShowMessageBox(_host.NotMergeableMessage(mergeCriterionActivity, mergeTargetActivities), "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);

            _host.MergeCriterionActivity = null;
            _host.MergeTargetActivities = null;

            return false;
        }

        // The fixed-duration flag and the original resource are read once, before the loop changes
        // the criterion's process time and resource.
        var isFixedDuration = mergeCriterionActivity.IsFixedDuration();
        var currentResourceCode = mergeCriterionActivity.ResourceCode;

        // Each target's quantity is added to the criterion. Criterion 40 with targets 30 and 20
        // gives 90; process times are summed only for fixed-duration activities.
        foreach (var targetAct in mergeTargetActivities)
        {
            // 선택 행 뷰에서 제거됨을 보장
            _host.RemoveActivity(targetAct.Id);
            targetAct.TaskRemoved = true;

            // 선행 후행 활동에서 제거
            foreach (var precedence in _host.Model.GetPrecedences(p => p.PrecedingActivityId == targetAct.Id || p.FollowingActivityId == targetAct.Id).ToList())
            {
                _host.RemovePrecedence(precedence.Id);
            }

            if (isFixedDuration)
                mergeCriterionActivity.ProcessTime += targetAct.ProcessTime;
            mergeCriterionActivity.SetQuantity(mergeCriterionActivity.Quantity + targetAct.Quantity);

            // The criterion takes the resource of each target that differs, so after the loop it
            // holds the last such target's resource.
            if (mergeCriterionActivity.ResourceCode != targetAct.ResourceCode)
                mergeCriterionActivity.ResourceCode = targetAct.ResourceCode;

            if (_host.SystemConfig.UseReplicationActivity && targetAct.ResourceCnt > 1)
                targetAct.ReplicationActivities.ForEach(id => _host.RemoveActivity(id));

            if (_host.SystemConfig.SaveUserEdits)
                targetAct.SetEdited("Merge");
        }

        // The criterion's order takes the merged quantity, flagged as the other quantity edits do.
        mergeCriterionActivity.SetMoQuantity(mergeCriterionActivity.Quantity);
        mergeCriterionActivity.MfgOrderData.MoUpdated = true;
        mergeCriterionActivity.MfgOrderData.MoQuantityUpdated = true;

        // The sequences are refreshed for the resource the criterion holds at this point, which is
        // the last differing target's resource if there was one.
        _host.Model.RefreshSequences(mergeCriterionActivity.ResourceCode, false);

        // workdays 변경으로 인한 시작 및 종료 시간 변경으로 자원을 원복함
        var clone = (Activity)mergeCriterionActivity.Clone();
        // The clone carries the resource the criterion had before the merge, so this update moves
        // the criterion back to its own resource and re-places it.
        clone.ResourceCode = currentResourceCode;
        _host.UpdateActivityByValues(mergeCriterionActivity, clone);
        // The property panel shows the merged activity, not a merged-away part.
        _host.SetActivityPropertyControl(mergeCriterionActivity);

        _host.MergeCriterionActivity = null;
        _host.MergeTargetActivities = null;

        // 화면 갱신
        _host.RefreshGrid(false);
        _host.RefreshSyncGanttView();

        return true;
    }

    public bool SetActivityFixed(List<Activity> activities, bool isFixed)
    {
        try
        {
            // An empty or null list returns true with no change.
            if (activities is not null && activities.Count > 0)
            {
                activities.ForEach(activity =>
                {
                    activity.SetFixed(isFixed);

                    // Newly added activities already count as changed, so only existing ones are
                    // flagged Updated.
                    if (!activity.Added)
                        activity.Updated = true;

                    _host.SyncGantt?.UpdateTask(activity);
                });

                // Colours are applied once after all tasks are updated, because the fixed flag can
                // change a bar's colour.
                _host.ApplySyncGanttTaskColors();
                _host.RefreshGrid();
            }

            return true;
        }
        catch (Exception e)
        {
            // Failures are only logged and reported as false. No message box is shown.
            _log.Error("SetActivityFixed Error");
            _log.Error(e);
            return false;
        }
    }

    public bool UpdateActivityProperty(Activity activity, bool isRefresh)
    {
        // An empty or whitespace message means the activity may be placed on that resource at that
        // start time.
        var message = _host.IsAssignable(activity, activity.ResourceCode, activity.StartTime);
        if (!string.IsNullOrWhiteSpace(message))
        {
            _host.TextExtender.ShowMessageBox(
                message, "NotAssignable", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return false;
        }

        if (!_host.Model.FullAccessRight)
        {
            // Without full access, the user may cancel, or may accept a proposed start. A null
            // proposal falls back to DateTime.Now.
            var (result, startTime) = _host.GetAccessible(activity, activity.StartTime);
            if (result == DialogResult.Cancel) return false;
            if (result == DialogResult.Yes) activity.StartTime = startTime ?? DateTime.Now;
        }

        // The argument carries the edited values, while the model's activity with the same Id is
        // the one that is changed. If that Id is no longer in the model, the pending edit is
        // discarded.
        var editActivity = _host.Model.GetActivityById(activity.Id);
        if (editActivity == null)
        {
            _host.DiscardActivityPropertyPendingEdit();
            return false;
        }

        _host.SetModifyMode(true);

        // A snapshot of the model's activity, set to the requested resource, start and fixed flag,
        // is used as the target position for the re-placement below. The resource is changed only
        // if it exists in the model.
        var originalEditActivity = (Activity)editActivity.Clone();

        if (_host.Model.GetResource(activity.ResourceCode) != null)
            originalEditActivity.ResourceCode = activity.ResourceCode;

        originalEditActivity.StartTime = activity.StartTime;
        originalEditActivity.SetFixed(activity.IsFixed);

        // The resource count is not updated for parallel activities.
        if (!activity.IsParallel)
            _host.UpdateResourceCount(editActivity, activity);

        editActivity.Update(activity);                              // 이벤트모니터용 (데이터 저장이랑은 무관)
        editActivity.UpdateOwnProductVersion(activity, _host.Session);

        // With isRefresh false the values are copied, but the activity is not re-placed on the
        // chart.
        if (isRefresh)
            _host.UpdateActivityByValues(editActivity, originalEditActivity, false);

        editActivity.UpdateSiblingProductVersions(activity, _host.Session);              // Version이 바뀌니 downstream로 재전파

        if (_host.SystemConfig.SaveUserEdits)
            activity.SetEdited("Modify");

        _host.RefreshGrid();
        _host.RefreshNodes();
        _host.RefreshSyncGanttTasks();

        _host.SetActivityPropertyControl(editActivity);
        return true;
    }

    public bool SwitchActivity(List<string> selectActivityIds)
    {
        // Records whether Ctrl is held when the swap starts, because SwitchApplyActivity passes
        // this state to each activity update.
        _host.PressCtrlKey = (Control.ModifierKeys & Keys.Control) == Keys.Control;

        // Sorts by the start shown on the chart, falling back to the model start, in descending
        // order. Index 0 is therefore the later of the two and index 1 the earlier.
        var activities = selectActivityIds
            .Select(id => _host.Model.GetActivityById(id))
            .OfType<Activity>()
            .OrderByDescending(a =>
            {
                var displayStartTime = _host.SyncGantt.GetTaskStartTime(a.Id.ToString());

                // 차트 노드의 기본 Start 값과 실제 Start(시프트 포함)Time 값이 차이가 존재하므로, 두 시간대중 더 빠른 시간대 기준으로 switch한다
                return displayStartTime ?? a.StartTime;
            })
            .ToList();

        // Exactly two of the given Ids must resolve to activities. Unknown Ids are dropped before
        // this count is taken.
        if (activities.Count != 2)
            return false;

        var biggerStartTimeAct = activities[0];
        var smallerStartTimeAct = activities[1];

        var biggerStartTimeActId = biggerStartTimeAct.Id.ToString();
        var smallerStartTimeActId = smallerStartTimeAct.Id.ToString();

        var biggerDisplayStartTime = _host.SyncGantt.GetTaskStartTime(biggerStartTimeActId);
        var biggerDisplayEndTime = _host.SyncGantt.GetTaskEndTime(biggerStartTimeActId);
        var biggerDisplayResourceCode = _host.SyncGantt.GetTaskResourceCode(biggerStartTimeActId);

        var smallerDisplayStartTime = _host.SyncGantt.GetTaskStartTime(smallerStartTimeActId);
        var smallerDisplayEndTime = _host.SyncGantt.GetTaskEndTime(smallerStartTimeActId);
        var smallerDisplayResourceCode = _host.SyncGantt.GetTaskResourceCode(smallerStartTimeActId);

        // All six chart values must be present. The pattern matches also unwrap them into
        // non-nullable locals.
        if (biggerDisplayStartTime is not { } bigStart
            || smallerDisplayStartTime is not { } smallStart
            || biggerDisplayEndTime is not { } bigEnd
            || smallerDisplayEndTime is not { } smallEnd
            || biggerDisplayResourceCode is not { } biggerResourceCode
            || smallerDisplayResourceCode is not { } smallerResourceCode)
            return false;

        var smallerRes = _host.Model.GetResource(smallerResourceCode);
        var biggerRes = _host.Model.GetResource(biggerResourceCode);

        var resourceEditable =
            smallerRes != null
            && biggerRes != null
            && _host.Model.IsEditableResource(smallerResourceCode)
            && _host.Model.IsEditableResource(biggerResourceCode)
            && _host.Model.IsApprovalStatus(biggerStartTimeAct.ApprovalStatus)
            && _host.Model.IsApprovalStatus(smallerStartTimeAct.ApprovalStatus);

        if (!resourceEditable)
        {
            _host.PopupInformationNotification("AccessRightMsg");
            return false;
        }

        // The two activities exchange their displayed start and resource in the model before the
        // sequences of all resources are refreshed.
        biggerStartTimeAct.StartTime = smallStart;
        biggerStartTimeAct.ResourceCode = smallerResourceCode;

        smallerStartTimeAct.StartTime = bigStart;
        smallerStartTimeAct.ResourceCode = biggerResourceCode;

        _host.Model.RefreshSequences(null, false);

        // The later activity takes the earlier slot and keeps its own displayed length. If it was
        // shown 10:00–12:00 and the other 08:00–09:00, it now runs 08:00–10:00 on the other's
        // resource.
        SwitchApplyActivity(biggerStartTimeAct,
            smallerRes!,
            smallStart,
            smallStart.Add(bigEnd - bigStart));

        // The earlier activity is re-placed explicitly when the resources differ, or when the
        // later one's new teardown end falls before the later one's old start. Otherwise it keeps
        // only the start and resource set above.
        if (smallerResourceCode != biggerResourceCode || biggerStartTimeAct.TeardownEndTime.CompareTo(bigStart) < 0)
        {
            SwitchApplyActivity(smallerStartTimeAct,
                biggerRes!,
                bigStart,
                bigStart.Add(smallEnd - smallStart));
        }

        _host.RefreshNodes();
        // The bars of the two and of the activities their new places pushed aside.
        _host.RefreshSyncGanttTasks();

        // Reset only after a completed swap. The earlier false returns leave the flag as it was
        // set above.
        _host.PressCtrlKey = false;

        return true;
    }

    public bool ChangeActivityBomCoItem(Activity? activity)
    {
        if (activity == null)
            return false;

        var bomCoproducts = activity.BomCoproducts;
        // A null or empty co-product list shows the no-co-item message and stops.
        if (bomCoproducts?.Count is null or 0)
        {
            _host.TextExtender.ShowMessageBox("NoBomCoItemMsg", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return false;
        }

        using var changeForm = new ChangeActivityBomCoItemForm(_host.TextExtender, activity, bomCoproducts);
        if (changeForm.ShowDialog() == DialogResult.OK)
        {
            var newItemId = changeForm.ItemId;

            // The model builds a replacement activity for the chosen co-product item. If it
            // returns null, nothing is changed.
            var newAct = _host.Model.ChangeActivityBomCoItem(activity, newItemId);

            if (newAct != null)
            {
                // The old activity is flagged removed and the new one is added. The old one's
                // precedences are then copied onto the new Id so its links carry over.
                activity.Removed = true;
                activity.TaskRemoved = true;

                if (_host.SystemConfig.SaveUserEdits)
                {
                    activity.SetEdited("BomCoItem Change");
                    newAct.SetEdited("BomCoItem Change");
                }

                _host.RemoveGridRow(activity);

                _host.Model.Activities.Add(newAct);
                _host.CreatedNode(newAct);
                _host.AddNewPrecedence(activity.Id, newAct.Id);

                _host.RefreshNodes();
                _host.RefreshSyncGanttView();
                _host.RefreshGrid(newAct);
                return true;
            }
        }

        return false;
    }

    public bool ShiftActivityStart(Activity activity)
    {
        return ShiftActivityStartTo(activity, false);
    }

    public bool ShiftAllActivityStart()
    {
        // The overlay is closed in finally, so it goes away even if the model throws. The shift
        // then refreshes every node, not just the updated ones.
        var overlay = SplashScreenManager.ShowOverlayForm(_host.Form);
        try
        {
            _host.Model.ShiftAllActivitiesEarlier(_host.AutoFixedOnEdit);
            _host.RefreshNodes(false);
            _host.RefreshSyncGanttTasks();
        }
        finally
        {
            SplashScreenManager.CloseOverlayForm(overlay);
        }

        return true;
    }

    public bool ShiftActivityStartToFixedActivity(Activity activity)
    {
        return ShiftActivityStartTo(activity, true);
    }

    public bool ChangeActivityItemCode(Activity activity)
    {
        if (activity == null)
            return false;

        // Lists the items of the activity's item group, keeping only the first item for each item
        // code.
        var items = _host.Model.GetItems().FindAll(a => a.ItemGroup == activity.Item.ItemGroup)
        .GroupBy(a => a.ItemCode)
        .Select(g => g.First())
        .ToList();

        using var changeForm = _host.NewChangeActivityItemCodeForm(items, activity.Item.ItemCode);
        if (changeForm.ShowDialog() == DialogResult.OK)
        {
            var newItemCode = changeForm.ItemCode;
            if (newItemCode != null)
            {
                var actItem = items.Find(a => a.ItemCode == newItemCode);
                // The item passed is the one whose code was chosen in the dialog, taken from the
                // same deduplicated list.
                activity.ChangeItemCode(actItem);
                if (_host.SystemConfig.SaveUserEdits)
                    activity.SetEdited("Item Change");

                _host.RefreshNodes();
                _host.RefreshGrid(activity);
                return true;
            }
        }

        return false;
    }

    public bool SetApprovalStatus(List<Activity> activities)
    {
        try
        {
            if (activities.Count > 0)
            {
                activities.ForEach(activity =>
                {
                    // The status comes from the login user's access data. With no login user, null
                    // is passed to the activity.
                    activity.SetApprovalStatus(_host.Model.LoginUser?.AccessData.GetApprovalStatus());
                    _host.SyncGantt?.UpdateTask(activity);
                });

                // Only the Gantt tasks and colours are updated. No Updated flag is set and the
                // grid is not refreshed.
                _host.ApplySyncGanttTaskColors();
            }

            return true;
        }
        catch (Exception e)
        {
            _log.Error("SetApprovalStatus Error");
            _log.Error(e);
            return false;
        }
    }

    /// <summary>
    /// The two public shift commands differ only in anchorToFixedOnly. The model does the shifting,
    /// with the host's AutoFixedOnEdit setting.
    /// </summary>
    private bool ShiftActivityStartTo(Activity activity, bool anchorToFixedOnly)
    {
        if (activity == null)
            return false;

        _host.Model.ShiftActivitiesEarlier(activity, anchorToFixedOnly, _host.AutoFixedOnEdit);
        _host.RefreshNodes();
        _host.RefreshSyncGanttTasks();
        return true;
    }

    private void SwitchApplyActivity(Activity activity, Resource newResource, DateTime newStart, DateTime newEnd)
    {
        // --- 조기 시작 방지 및 보정 로직 ---

        // 1. 준비 시간을 고려하여 시작 가능한 시간 후보 계산
        var candidatePrepareStarttime = newStart.AddMinutes(-activity.GetConvertPrepareTime());
        // For example, with a 60-minute prepare time, a new start of 08:30 and a scenario start of
        // 08:00, the candidate 07:30 is too early. The prepare start becomes 08:00 and newStart
        // becomes 09:00.
        var scenarioStartTime = _host.Model.ActiveScenario.StartTime;

        // 2. 계산된 시간이 시나리오 시작 시간보다 빠른지 검증
        if (candidatePrepareStarttime < scenarioStartTime)
        {
            // 조기 가동 시도 발생 시 시나리오 시작 시간으로 강제 정렬
            candidatePrepareStarttime = scenarioStartTime;

            // [방어 로직] 조정된 준비 시작 시간에 맞춰 본 작업 시작 시간(newStart)을 슬라이딩
            newStart = scenarioStartTime.AddMinutes(activity.GetConvertPrepareTime());
        }

        // The teardown end is newEnd plus the converted teardown minutes. For example, a new end
        // of 10:00 with 15 teardown minutes gives 10:15.
        var newTeardownEndTime = newEnd.AddMinutes(activity.GetConvertTeardownTime());

        var isFixed = _host.AutoFixedOnEdit || activity.IsFixed; // Activity의 수작업 여부는 AutoFixedOnEdit 값으로 설정

        var description = activity.MfgOrderData.GetDescription();

        // 3. 도메인 엔티티 갱신 (시간 정렬 완성)
        activity.UpdateByValues(_host.Session, _host.PressCtrlKey, newResource,
            candidatePrepareStarttime, newStart, newEnd, newTeardownEndTime, isFixed, description, newResource.ResourceCode, newStart);
    }

    /// <summary>
    /// Re-places the activity at its own current values through the host, with the given Ctrl state
    /// and edit reason.
    /// </summary>
    public bool UpdateActivity(Activity? activity, bool pressCtrlKey = true, string editedReason = "")
    {
        if (activity == null) return false;
        return _host.UpdateActivityByValues(activity, activity, pressCtrlKey, editedReason);
    }

    /// <summary>
    /// This is the central re-placement used by most commands. Rights are checked on the source's
    /// resource, while the changes are made to the target, or to its origin if the target is a
    /// replication activity.
    /// </summary>
    public bool UpdateActivityByValues(Activity? target, Activity source, bool pressCtrlKey = true, string editedReason = "", bool resizeRightX = false)
    {
        if (target == null) return false;

        var resourceCode = source.ResourceCode;
        if (resourceCode == null || !_host.Model.IsEditableResource(resourceCode))
        {
            _host.PopupInformationNotification("AccessRightMsg");
            return false;
        }

        var editActivity = target;
        if (editActivity.IsReplicationActivity()) editActivity = _host.Model.GetActivityById(editActivity.OriginId);
        if (editActivity == null) return false;

        if (!_host.Model.IsApprovalStatus(editActivity.ApprovalStatus))
        {
            _host.PopupInformationNotification("AccessRightMsg");
            return false;
        }

        _host.SetModifyMode(true);

        // The resource and start are read before UpdateByValues changes them, because they are
        // passed to it as the original position.
        var originalResourceCode = editActivity.ResourceCode;
        var newResource = _host.Model.GetResource(resourceCode);
        // A resource code that is editable but not found in the model stops the update after
        // modify mode is already on.
        if (newResource == null) return false;

        // 시작시간은 미리 계산해둠
        var originalStartTime = editActivity.StartTime;

        try
        {
            if (resizeRightX)
            {
                // A right-edge resize only moves the teardown end to the source's value. If the
                // entity rejects it, the result is false and no edit reason is recorded.
                if (!editActivity.UpdateReSizeRightXActivityByValues(_host.Session, source.TeardownEndTime))
                    return false;   // 업데이트 실패시 반환
            }
            else editActivity.UpdateByValues(_host.Session, pressCtrlKey, newResource, source.PrepareStartTime, source.StartTime, source.EndTime, source.TeardownEndTime, source.IsFixed, source.MfgOrderData.GetDescription(),
                originalResourceCode, originalStartTime);

            // 옵션이 있으면 수정한 흔적(이유) 남김.
            if (editedReason != "") editActivity.SetEdited(editedReason);
        }
        catch (Exception e)
        {
            // The exception is logged and shown in an error box.
            _log.Error($"UpdateActivity Exception {e}");
            _host.TextExtender.ShowErrorMessageBox("EditErrorMsg", e.Message, "Error", false);
        }

        return true;
    }

    public bool ResizeRightXActivityByValues(Activity? target, DateTime teardownEnd, bool isFixed)
    {
        if (target == null) return false;

        // Resizes the origin when given a replication activity, and returns the entity's own
        // result.
        var editActivity = target.IsReplicationActivity() ? _host.Model.GetActivityById(target.OriginId) : target;
        if (editActivity == null) return false;

        try
        {
            _host.SetModifyMode(true);
            return editActivity.UpdateReSizeRightXActivityByValues(_host.Session, teardownEnd);
        }
        catch (Exception e)
        {
            _log.Error($"ResizeRightXActivityByValues Exception {e}");
            _host.TextExtender.ShowErrorMessageBox("EditErrorMsg", e.Message, "Error", false);
            return false;
        }
    }

    /// <summary>
    /// 뷰에 나타나는 보조 코드에 변동이 발생한 경우, 새로고침하여 데이터를 갱신함.
    /// </summary>
    public void RefreshNodes(bool updatedOnly = true, bool checkViolation = true)
    {
        _log.Debug("RefreshNodes updatedOnly : {0}", updatedOnly);

        List<Activity> activities;

        // Updated, Added or IsRefresh activities are refreshed. With updatedOnly false, the
        // model's whole activity list is refreshed.
        if (updatedOnly)
            activities = (from act in _host.Model.Activities where (act.Updated) || act.Added|| act.IsRefresh select act).ToList();
        else
            activities = _host.Model.Activities;

        _host.RefreshNodes(activities, checkViolation);

        _log.Debug("RefreshNodes End");
    }

    public void RefreshNodes(List<Activity> activities, bool checkViolation = true)
    {
        _log.Debug("RefreshNodes activities Count : {0}", activities.Count);

        foreach (var activity in activities)
        {
            // Each activity goes through the host's RefreshNode, which relabels it and optionally
            // rechecks violations.
            _host.RefreshNode(activity, checkViolation);
        }
    }

    public void RefreshNode(Activity? activity, bool checkViolation = true)
    {
        if (activity == null) return;

        // The label is set before the violation check.
        _host.SetDisplayLabel(activity);

        if (checkViolation)
            _host.Model.CheckViolation(activity);
    }

    public void SetDisplayLabel(Activity activity)
    {
        if (activity == null) return;

        // The user's own label text is used unless the user has chosen the system label. In that
        // case the system's node label text is used.
        var label = !_host.UserConfig.Gantt.UseSystemLabelText ? _host.UserConfig.Gantt.LabelText : _host.SystemConfig.GanttNode.LabelText;

        activity.SetDisplayLabel(label, _host.SystemConfig.ActivityDataGrid.Columns, null);
    }

    public bool NodeUnassigned(Activity? activity, bool created, ActivityTimeSlot? target = null)
    {
        // A replication activity is redirected to its origin, and a read-only or missing activity
        // returns false without a message.
        if (activity?.IsReplicationActivity() == true)
        {
            activity = _host.Model.GetActivityById(activity.OriginId);
        }

        if (activity == null || activity.ReadOnly)
        {
            return false;
        }

        if (!_host.Model.IsEditableResource(activity.ResourceCode))
        {
            _host.PopupInformationNotification("AccessRightMsg");
            return false;
        }

        if (!_host.Model.IsApprovalStatus(activity.ApprovalStatus))
        {
            _host.PopupInformationNotification("AccessRightMsg");
            return false;
        }

        activity.Updated = true;

        // A newly created activity first takes the time slot it was dropped on, then moves to the
        // unassigned resource.
        if (created && target != null)
            _host.SetActivityTime(activity, target.Value);

        activity.ResourceCode = "unassigned";

        // The activity's size is checked against the user's unassigned size setting once it is on
        // the unassigned resource.
        activity.CheckUnassignedActivitySize(_host.UserConfig.UnassignedSize);

        // Only activities that were not just created also get the "unassigned" division code and
        // are fixed in place.
        if (!created)
        {
            // 재생성된 작업을 미활당자원에 배치할 때, 에러가 발생하는 문제가 있음으로 임시 코드 추가
            activity.DivisionCode = "unassigned";

            activity.SetFixed(true);
        }

        // 주작업에서 자원이 unassigned으로 옮겨지면 복제작업 모두 삭제
        if (_host.SystemConfig.UseReplicationActivity && activity.ResourceCnt > 1)
            _host.Model.RefreshReplicationActivities(activity);

        // Reaching this point means the activity changed. NodesUnassigned relies on this result to
        // decide whether to refresh.
        return true;
    }

    /// <summary>
    /// Moves the activity to the unassigned resource and checks its size, with no rights check and
    /// no Updated flag.
    /// </summary>
    public void CreateUnassignedNode(Activity activity)
    {
        activity.ResourceCode = "unassigned";
        activity.CheckUnassignedActivitySize(_host.UserConfig.UnassignedSize);
    }

    /// <summary>
    /// The order matters. The original quantity is kept, the original is shrunk, the process time
    /// is scaled and the second piece is created. The original is then re-placed and its
    /// precedences are copied to the new piece.
    /// </summary>
    public void DivisionNode(Activity activity, decimal quantity1, decimal quantity2)
    {
        try
        {
            _host.SetModifyMode(true);

            var originalQuantity = activity.Quantity;
            activity.SetQuantity(quantity1);
            activity.SetMoQuantity(quantity1);

            // Scales the process time from the old quantity to the new one. For example, 100 units
            // shrunk to 70 scales it from 100 to 70.
            activity.ScaleProcessTimeForQuantityChange(originalQuantity, quantity1);

            // The host creates the second piece with quantity2. It gets the same order quantity,
            // and replication activities are added when it needs more than one resource.
            Activity divisionActivity = _host.DivisionActivity(activity, quantity2);
            divisionActivity.SetMoQuantity(quantity2);

            activity.Updated = true;
            activity.MfgOrderData.MoUpdated = true;
            activity.MfgOrderData.MoQuantityUpdated = true;

            if (_host.SystemConfig.UseReplicationActivity && divisionActivity.ResourceCnt > 1)
                _host.Model.AddNewReplicationActivities(divisionActivity, divisionActivity.ResourceCnt);

            _host.CreatedNode(divisionActivity);

            var splitKey = SmartGanttForm.AssignSplitGroupKey(activity, divisionActivity);

            // The shrunk original is re-placed at its own values, so the bars after it can move
            // into the freed time.
            _host.UpdateActivityByValues(activity, activity, false);

            _host.RefreshNodes();
            _host.AddNewPrecedence(activity.Id, divisionActivity.Id);

            if (_host.SystemConfig.SaveUserEdits)
            {
                activity.SetEdited("Division");
                divisionActivity.SetEdited("Division");
            }

            _host.RefreshSyncGanttView();

            _host.SyncGanttView.HighlightSplitSet(splitKey);
        }
        catch (Exception e)
        {
            // Only the error is logged. No message box is shown, and steps already done before the
            // exception are not undone.
            _log.Error($"Division Error : {e}");
        }
    }

    public void CreatedNode(Activity activity)
    {
        // Only an activity that is on the unassigned resource gets the unassigned resource code
        // and size check. The view is rebuilt in every case.
        if (activity.IsUnassigned())
            _host.CreateUnassignedNode(activity);

        _host.RefreshSyncGanttView();
    }


    // 새작업이 생성됐을 때, 이 작업과 연결된 선행활동들을 결정하는 로직
    public void AddNewPrecedence(long originId, long newId)
    {
        // With no precedences in the model there is nothing to copy, and even the view refresh is
        // skipped.
        if (_host.Model.Precedences == null || _host.Model.Precedences.Count == 0) return;

        // New ids continue from the highest existing id. With max 50 and two links on the origin,
        // the copies get ids 51 and 52.
        var maxId = _host.Model.Precedences.Max(p => p.Id);

        var connectedPrecs = _host.Model.GetPrecedences(p => p.PrecedingActivityId == originId || p.FollowingActivityId == originId);

        for (var i = 0; i < connectedPrecs.Count(); i++)
        {
            maxId++;

            var originConnectedPrec = connectedPrecs.ElementAt(i);

            var newConnectedPrec = originConnectedPrec.Clone();
            newConnectedPrec.Id = maxId;

            // If the origin is the predecessor in a link, the new activity becomes the predecessor
            // of the copy.
            if (originConnectedPrec.PrecedingActivityId == originId)
                newConnectedPrec.PrecedingActivityId = newId;
            else if (originConnectedPrec.FollowingActivityId == originId)
            {
                // If the origin is the follower, the new activity follows the same predecessor.
                // That predecessor's following list also gains the new id.
                newConnectedPrec.FollowingActivityId = newId;

                var prevAct = _host.Model.GetActivityById(newConnectedPrec.PrecedingActivityId);

                prevAct?.AddFollowingActivity(newId);
            }

            _host.Model.AddPrecedence(newConnectedPrec);
        }

        _host.RefreshSyncGanttView();
    }

    public void RemoveActivity(long id)
    {
        _host.SetModifyMode(true);

        var remActivity = _host.Model.GetActivityById(id);
        if (remActivity == null)
            return;

        // An activity added in this session is deleted from the list outright, and its grid row is
        // removed only while the grid view button is checked. Others stay in the list flagged
        // Removed.
        if (remActivity.Added)
        {
            _host.Model.Activities.Remove(remActivity);

            if (_host.GridViewBtn.Checked)
                _host.RemoveGridRow(remActivity);
        }
        else
            remActivity.Removed = true;
    }

    public void RemovePrecedence(long id)
    {
        _host.SetModifyMode(true);

        // Removes the precedence by id through the model.
        _host.Model.RemovePrecedence(id);   // 주작업 삭제시 선행활동 정보 삭제
    }

    public void RemoveActivityPrecedences(Activity activity)
    {
        // Only precedences not yet removed are matched. They are copied to a list before any is
        // removed, so the removals do not change the sequence being enumerated.
        foreach (var prec in _host.Model.GetPrecedences(p =>
                     !p.Removed && (p.PrecedingActivityId == activity.Id ||
                                    p.FollowingActivityId == activity.Id)).ToList())
        {
            _host.Model.RemovePrecedence(prec);
        }
    }

    public bool ShowEditDialogForClone(
        Activity activity, Activity clone, bool pressCtrlKey,
        bool isNodeUpdate, bool isActivityUpdate, bool showOnlyStartTime,
        out DateTime? modifyingEditedStart)
    {
        // The out value stays null except in the case where neither the node nor the activity is
        // updated here.
        modifyingEditedStart = null;

        // 권한 처리
        var accessible = _host.Model.IsEditableResource(activity.ResourceCode);

        var approvalStatusAccessible = _host.Model.IsApprovalStatus(activity.ApprovalStatus);

        var bors = _host.Model.GetBorDictionary(activity);

        var productVersions = _host.Model.GetProductVersions(activity);

        // 작업을 편집할 때, 차트 노드를 편집한 경우와 달리, 작업의 수작업 여부 값은 절대 변동되지 않도록 수정
        // 수동 조작에 의한 변경은 그 값을 유지하는 쪽이 예측 가능성이 높음
        if (!isNodeUpdate) clone.SetFixed(true);

        // These notices only inform the user. The dialog still opens afterwards, editable or not
        // as decided below.
        if (!accessible) _host.PopupInformationNotification("AccessRightMsg");
        else if (!approvalStatusAccessible) _host.PopupInformationNotification("AccessRightMsg");
        else if (_host.MonitoringMode) _host.PopupInformationNotification("MonitoringModeNotEditing");
        else if (!_host.IsEditable) _host.PopupInformationNotification("NotEditableMsg");

        // Editable only with resource rights, and with approval status or a read-only activity.
        // MakeEditForm also requires the host to be editable.
        using var form = _host.MakeEditForm(clone, bors, productVersions,
            accessible && (approvalStatusAccessible || activity.ReadOnly),   // 읽기전용모드 일 땐 Editable일 수 없으므로 accessible 및 승인상태로 제한
            showOnlyStartTime);

        form.AutoFixedOnFixStartTime = _host.AutoFixedOnFixStartTime;

        // The Ctrl option appears in the dialog only when moving alone is not already tied to
        // pressing Ctrl.
        if (!_host.UserConfig.Gantt.IsMoveAloneByPressTheCtrl)
        {
            form.AddPressCtrlControl();
            form.SetPressCtrlKey(pressCtrlKey);
        }

        if (form.ShowDialog() != DialogResult.OK)
            return false;

        _host.PressCtrlKey = form.PressCtrl;

        // For a node update, a dialog confirmed without changes counts as no edit.
        if (!form.Dirty && isNodeUpdate)
            return false;

        // 수정된 값으로 Edited (User Exit 되기 전의 값 원본을 보관하기 위해 순서 중요)
        Activity updateActivity = form.Activity;

        var newResource = _host.Model.GetResource(updateActivity.ResourceCode);
        // The configured node-modify event actions run on the edited values and the target
        // resource, and any of them can cancel the edit.
        if (!_host.ExecuteEventActions(_host.SystemConfig.EventActions.NodeModifyActions, new EventArgs(),
                updateActivity, newResource))
            return false;

        _host.SetModifyMode(true);

        // A read-only activity only receives the edited values. Assignability, access and
        // re-placement are all skipped.
        if (updateActivity.ReadOnly)
        {
            // 원본 업데이트
            activity.Update(updateActivity);
            activity.UpdateStartTimeWithoutBreak(updateActivity);

            _host.SyncGanttView?.UpdateTask(activity);
            _host.ApplySyncGanttTaskColors();
            return true;
        }

        // The assignability check uses the original activity with the edited resource and start.
        var message = _host.IsAssignable(activity, updateActivity.ResourceCode, updateActivity.StartTime);
        if (!string.IsNullOrWhiteSpace(message))
        {
            _host.TextExtender.ShowMessageBox(
                message, "NotAssignable", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return false;
        }

        // Without full access, the user can cancel or accept a proposed start. A null proposal
        // becomes DateTime.Now.
        if (!_host.Model.FullAccessRight)
        {
            var (result, startTime) = _host.GetAccessible(activity, updateActivity.StartTime);
            if (result == DialogResult.Cancel) return false;
            if (result == DialogResult.Yes) updateActivity.StartTime = startTime ?? DateTime.Now;
        }

        if (isActivityUpdate)
        {
            // 원본 업데이트
            activity.Update(updateActivity);
            activity.UpdateStartTimeWithoutBreak(updateActivity);

            activity.UpdateOwnProductVersion(updateActivity, _host.Session);

            // The resource count is not updated for parallel activities.
            if (!updateActivity.IsParallel)
                _host.UpdateResourceCount(activity, updateActivity);

            // 뷰에서 일감 바(Node) 정보 갱신
            if (form.IsRefresh)
                _host.UpdateActivityByValues(activity, updateActivity, _host.PressCtrlKey);

            activity.UpdateSiblingProductVersions(updateActivity, _host.Session);
        }

        // The bars of the activity and of those its new place pushed aside.
        if (isNodeUpdate)
            _host.RefreshSyncGanttTasks();

        // In the case where neither the node nor the activity is updated, the edited start is
        // handed back through the out parameter. Only the prepare and teardown times are copied
        // here.
        if (!isNodeUpdate && !isActivityUpdate && form.IsRefresh)
        {
            modifyingEditedStart = updateActivity.StartTime;
            activity.PrepareTime = updateActivity.PrepareTime;
            activity.TeardownTime = updateActivity.TeardownTime;
        }

        if (_host.SystemConfig.SaveUserEdits)
            activity.SetEdited("Modify");

        _host.ApplySyncGanttTaskColors();
        // Colours and the grid are refreshed for every confirmed edit that gets this far,
        // whichever flags were passed.
        _host.RefreshGrid(true);

        return true;
    }

    public ActivityEditForm MakeEditForm(Activity clone, Dictionary<string, string> bors,
        HashSet<string> productVersions, bool accessible, bool showOnlyStartTime = false)
    {
        // The form's editability is the host's IsEditable combined with the accessible flag from
        // the caller, and it uses the host's editable columns and auto-fix setting.
        return new ActivityEditForm(_host.TextExtender, _host.SystemConfig.EditForm,
            _host.EditableColumns, clone, bors, productVersions, _host.IsEditable & accessible,
            _host.AutoFixedOnEdit, showOnlyStartTime);
    }

    public string IsAssignable(Activity activity, string? resourceCode,
        DateTime startTime)
    {
        // A null result from the model means the slot is assignable, which is shown as an empty
        // message.
        var assignableTime = _host.Model.IsAssignable(activity, resourceCode, startTime);
        if (!assignableTime.HasValue)
            return string.Empty;

        var datetimeString = assignableTime.Value;
        string message;
        // A start at or after the returned time uses "AssignedSince", and an earlier start uses
        // "AssignedBefore". For a 10:00 start and a 09:00 limit, the text is "AssignedSince"
        // formatted with that time.
        if (startTime >= datetimeString)
            message = _host.TextExtender.GetString("AssignedSince");
        else
            message = _host.TextExtender.GetString("AssignedBefore");

        message = string.Format(message,
            datetimeString.ToString("yyyy-MM-dd HH:mm"));

        return message;
    }

    public string NotMergeableMessage(Activity activity, List<Activity> targetActivities)
    {
        StringBuilder message = new StringBuilder();
        message.AppendLine(_host.TextExtender.GetString("NotMergeableActivity"));
        message.AppendLine();
        message.AppendLine(_host.TextExtender.GetString("MergeCriteria"));

        // Checks each column named in the merge criteria. The line is O when no target's merge
        // value differs from the criterion's, and is labelled with the regex's first group.
        foreach (Match m in GeneralRegex.Columns(_host.SystemConfig.MergeCriteriaColumn))
        {
            var column = m.Value;
            var actValue = activity.GetMergeValue(column);
            message.Append($"[{OxString(targetActivities.Find(t => actValue != t.GetMergeValue(column)) == null)}]");
            message.AppendLine($" {_host.TextExtender.GetString("Same")} {m.Groups[1].Value}");
        }

        if (_host.SystemConfig.MergeCriteriaMakeQuantity)
        {
            // O only when the criterion's make quantity is zero and no target has a make quantity
            // above zero.
            message.Append(
                $"[{OxString(activity.MakeQuantity == 0 && targetActivities.Find(t => t.MakeQuantity > 0) == null)}]");
            message.AppendLine($" {_host.TextExtender.GetString("MergeCriteriaMakeQuantity")}");
        }

        return message.ToString();
    }

    public string OxString(bool result)
    {
        // True gives "O" and false gives "X", the marks used in the not-mergeable report.
        var str = "X";
        if (result) str = "O";
        return str;
    }

    public void SetActivityTime(Activity activity, ActivityTimeSlot slot)
    {
        if (activity == null)
            return;

        // Copies all six time points from the slot with no validation, overwriting the activity's
        // prepare, work and teardown periods.
        activity.PrepareStartTime = slot.PrepareStartTime;
        activity.PrepareEndTime = slot.PrepareEndTime;
        activity.StartTime = slot.StartTime;
        activity.EndTime = slot.EndTime;
        activity.TeardownStartTime = slot.TeardownStartTime;
        activity.TeardownEndTime = slot.TeardownEndTime;
    }

    public void CampaignMerge(List<Activity> activities, Activity mergeActivity)
    {
        if (activities is null || activities.Count == 0)
            return;

        // The merged activity takes the first activity's campaign id. The label is refreshed
        // because it may show that id.
        var campaignId = activities.FirstOrDefault()?.CampaignId;
        mergeActivity.CampaignId = campaignId;
        _host.SetDisplayLabel(mergeActivity);
    }

    public void CampaignDivision(Activity divisionActivity)
    {
        if (divisionActivity == null)
            return;

        // A divided piece leaves its campaign by getting an empty campaign id, and its label is
        // rebuilt.
        divisionActivity.CampaignId = string.Empty;
        _host.SetDisplayLabel(divisionActivity);
    }

    public void CampaignUnMerge(List<Activity> mergeList, List<Activity> acts)
    {
        // What followed the whole group is read before the loop rewrites the links.
        var lastNextActivityId = mergeList.OrderBy(a => a.StartTime).Last().NextActivityId;
        // unmerge될 첫 activity부터
        foreach (var merge in mergeList)
        {
            // The list order is the chain order. Each entry is linked to its neighbours in the
            // list, and the list is not re-sorted.
            var index = mergeList.IndexOf(merge);
            if (index == 0)
            {
                // merge첫순서인 activity는 다음 activity와의 연결성만 유지하면됨
                var nextAct = mergeList[index + 1];
                // The first entry keeps its own times and only points to the second. A list of A,
                // B, C gives A.Next = B.
                merge.NextActivityId = nextAct.Id;
            }
            else
            {
                // merge첫순서가 아닐 경우 윗 act의 떨어져나온 act의 startTime 연결
                // 시작시간이 리소스캘린더 업무시간 아닌경우를 고려해 분리블록 시간대를 갱신 이전에 재계산
                var prevAct = mergeList[index - 1];
                // Each later entry starts at its predecessor's teardown end. Because the entries
                // are handled in order, that predecessor's duration has already been recalculated.
                // With A, B, C, B starts at A's teardown end and C at B's.
                merge.StartTime = prevAct.TeardownEndTime;
                merge.PrevActivityId = prevAct.Id;

                // Only the last entry takes the NextActivityId that followed the whole group.
                if (index < mergeList.Count - 1)
                {
                    // merge마지막순서가 아닐 경우 다음 act와의 연결정보삽입
                    var nextAct = mergeList[index + 1];
                    merge.NextActivityId = nextAct.Id;
                }
                else
                {
                    merge.NextActivityId = lastNextActivityId;
                }

                _host.SetDisplayLabel(merge);
                // Recalculating here updates the teardown end that the next entry uses as its
                // start.
                _host.Model.RecalcDuration(merge, false);
            }
        }
    }

    public ModifyStartEndTimeForm GetModifyStartEndTimeForm(DateTime date)
    {
        // The Manual start position is what makes the Location below take effect when the dialog
        // opens.
        ModifyStartEndTimeForm f = new ModifyStartEndTimeForm(_host.TextExtender, date)
        {
            StartPosition = FormStartPosition.Manual
        };

        // Opens the dialog one pixel right of and below the mouse pointer.
        f.Location = new Point(Cursor.Position.X + 1, Cursor.Position.Y + 1);

        return f;
    }

    public DateTime GetStartTimeAddDayStartTime(DateTime date)
    {
        // Finds the start of the planning day that contains the date, using the model's day start
        // time.
        var dayStartTime = _host.Model.GetDayStartTime();

        // Joins the date's short date text with the day start time and parses the result with the
        // current culture.
        var startDate = DateTime.Parse(date.ToShortDateString() + " " + dayStartTime);

        // A date before the day start belongs to the previous planning day. With a 07:00 day
        // start, 03:00 gives 07:00 on the day before, while 09:00 gives 07:00 on the same day.
        if (date < startDate)
            startDate = startDate.AddDays(-1);

        return startDate;
    }
}
