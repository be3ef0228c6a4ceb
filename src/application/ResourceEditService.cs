/*
 * Edits a resource's calendar through the host. It handles daily worktime patterns, quantity, the
 * no-auto-plan flag and added breaks. Calendar changes follow one order: update the model's breaks
 * for a one-day window from the host's day start, refresh that resource's break calendar, and move
 * activities out of the new breaks. Nodes and Gantt tasks are redrawn after that. Methods return
 * false on a missing resource, a rejected break or a caught exception. A declined dialog usually
 * still returns true.
 */
using System.Linq;
using DevExpress.XtraEditors;
using NLog;
using SyncPlanLite.entity;
using SyncPlanLite.viewmodel;
using SyncPlanLite.view.form;

namespace SyncPlanLite.application;

// Resource-calendar editing: daily worktime pattern editing/deletion, resource quantity
// and no-auto-plan toggles, and resource break (rest) addition.
internal sealed class ResourceEditService
{
    /// <summary>
    /// Logs under the SmartGanttForm logger name, so these entries appear with the form's output.
    /// </summary>
    private static readonly Logger _log = LogManager.GetLogger(typeof(SmartGanttForm).FullName);
    private readonly IEditHost _host;

    public ResourceEditService(IEditHost host)
    {
        _host = host;
    }

    public bool EditDailyWorktime(string resourceCode, DateTime pointDate)
    {
        DateTime startTime;
        DateTime endTime;
        try
        {
            startTime = _host.GetStartTimeAddDayStartTime(pointDate);
            // The edited window is the 24 hours that follow the host-computed day start.
            endTime = startTime.AddDays(1);

            var resource = _host.Model.GetResource(resourceCode);
            // The unassigned pseudo-resource is kept out of the dialog's resource list.
            var resources = _host.Model.GetResources().Where(r => r.ResourceCode != "unassigned").ToList();
            using DailyWorktimeForm dialog = new(_host.TextExtender, startTime);
            dialog.InitializeResourceGrid(_host.Model.DivisionNameDictionary, resource!, resources);
            dialog.InitializeWorktimeGrid(_host.Model.DailyWorktimes);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                var dailyWorktimes = _host.Model.DailyWorktimes.Where(d => d.PatternName == dialog.DailyWorktimePatternName).ToList();
                var selectedResourceCodes = dialog.ResourceCodes;
                var selectedResources = _host.Model.GetResources().Where(r => selectedResourceCodes.Contains(r.ResourceCode)).ToList();
                if (selectedResources == null) return true;

                _host.SetModifyMode(true);

                // For each selected resource, breaks are rebuilt from the chosen pattern and the
                // break calendar is redrawn before activities are moved out of the new breaks.
                selectedResources.ForEach(r =>
                {
                    _host.Model.UpdateResourceBreakByDailyWorktime(r, dailyWorktimes, startTime, endTime);
                    _host.RefreshBreakCalendar(r.ResourceCode);
                    _host.UpdateActivityInResourceBreak(r.ResourceCode, startTime);
                });

                _host.RefreshNodes();
                _host.RefreshSyncGanttTasks();

                // Work calendars are updated only after the breaks and the view have been
                // refreshed.
                _host.Model.UpdateWorkCalendars(selectedResources, dialog.DailyWorktimePatternName, startTime);
            }
            // Also reached when the dialog is cancelled.
            return true;
        }
        catch (Exception ex)
        {
            _host.TextExtender.ShowErrorMessageBox("", ex.Message, "Error", false);
            _log.Error($"EditDailyWorktime Exception  : {ex}");
            return false;
        }
    }

    public bool DeleteDailyWorktime(string resourceCode, DateTime pointDate)
    {
        var resource = _host.Model.GetResource(resourceCode);
        if (resource == null)
            return false;

        var workCalendar = _host.Model.LoadWorkCalendar(resourceCode ?? "", pointDate);
        if (workCalendar == null)
        {
            _host.TextExtender.ShowMessageBox("DailyWorktimeNoDelete", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return false;
        }

        // The group and pattern the resource falls back to once its own calendar entry for this
        // day is removed.
        var (parentGroupCode, parentPattern) = _host.Model.LoadParentDailyWorkPattern(resource, pointDate);

        var msg = string.Format(_host.TextExtender.GetString("DailyWorktimeDeleteMsg"), resource.ResourceName, workCalendar.DailyWorkPattern);
        // The second message line appears only when a parent group exists.
        if (!string.IsNullOrEmpty(parentGroupCode))
            msg += "\r\n" + string.Format(_host.TextExtender.GetString("DailyWorktimeDeleteMsg2"), pointDate.Date.ToString("yyyy-MM-dd"), _host.TextExtender.GetString(parentGroupCode), parentPattern);

        if (_host.TextExtender.ShowMessageBox(msg, "DailyWorktimeDeleteMenu", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
            _host.Model.RemoveWorkCalendar(workCalendar);
            // Breaks are rebuilt from the parent's pattern rows so the day returns to the
            // inherited hours.
            var dailyWorktimes = _host.Model.DailyWorktimes.Where(d => d.PatternName == parentPattern).ToList();

            //referrer is unassigned, so delete worktime all day
            if (string.IsNullOrEmpty(parentGroupCode) || dailyWorktimes.Count == 0)
                dailyWorktimes.Add(new DailyWorktime { PlantCode = resource.PlantCode, PatternName = parentPattern, StartTime = _host.Model.GetDayStartTime(), EndTime = _host.Model.GetDayStartTime(), PeriodType = 'W'.ToString() });

            // Same one-day window as in EditDailyWorktime.
            var startTime = _host.GetStartTimeAddDayStartTime(pointDate);
            var endTime = startTime.AddDays(1);

            _host.Model.UpdateResourceBreakByDailyWorktime(resource, dailyWorktimes, startTime, endTime);
            _host.RefreshBreakCalendar(resource.ResourceCode);
            _host.UpdateActivityInResourceBreak(resource.ResourceCode, startTime);
            _host.RefreshNodes();
            _host.RefreshSyncGanttTasks();
        }
        // Returns true whether the user answered Yes or No.
        return true;
    }

    public bool ResourceQuantityEdit(Resource? resource)
    {
        if (resource == null)
        {
            _host.TextExtender.ShowMessageBox("TryAgainAfterReSearchingMessage", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }
        using QuantityEditForm dialog = new(_host.TextExtender, resource);
        // Nothing changes unless the user confirms and the dialog reports an edit.
        if (dialog.ShowDialog() == DialogResult.OK && dialog.Dirty)
        {
            var newQuantity = (int)dialog.GetQuantity();
            resource.UpdateQuantity(newQuantity);
            _host.SyncGantt?.RefreshResource(resource);

            // Read-only and replication activities are left out.
            var resourceActivities = _host.Model.GetActivitiesExceptReplication(a => !a.ReadOnly && a.ResourceCode == resource.ResourceCode);
            if (resourceActivities != null && resourceActivities.Any())
            {
                // Only the earliest editable activity on the resource is passed to
                // UpdateActivityByValues, with itself as both arguments.
                var firstActivity = resourceActivities.OrderBy(a => a.StartTime).First();
                _host.UpdateActivityByValues(firstActivity, firstActivity, true);
                _host.RefreshNodes();
                _host.RefreshGrid();
            }
            return true;
        }
        return false;
    }

    public bool ResourceNoAutoPlanEdit(Resource resource)
    {
        try
        {
            // The null check sits inside the try; any exception here is only logged, with no
            // message box.
            if (resource == null)
            {
                _host.TextExtender.ShowMessageBox("TryAgainAfterReSearchingMessage", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            resource.UpdateNoAutoPlan();
            _host.SyncGantt?.RefreshResource(resource);
            return true;
        }
        catch (Exception ex)
        {
            _log.Error($"ResourceNoAutoPlan Exception : {ex}");
            return false;
        }
    }

    /// <summary>
    /// With a null resource the dialog still opens and modify mode is set, but no break is added
    /// and the method returns true.
    /// </summary>
    public bool AddResourceBreak(Resource? resource, DateTime date)
    {
        try
        {
            using BreakAddForm dialog = new(_host.SystemConfig.BreakAddForm, _host.TextExtender, date);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                DateTime startTime = dialog.GetStartTime();
                DateTime endTime = dialog.GetEndTime();
                _host.SetModifyMode(true);

                if (resource != null)
                {
                    var addResult = _host.Model.AddResourceBreak(resource, startTime, endTime, "Rest");
                    // A duplicate or already-contained break shows a notice and returns false,
                    // after modify mode has been set.
                    if (addResult.Status == ResourceBreakAddStatus.Duplicated)
                    {
                        XtraMessageBox.Show("이미 동일한 휴식 시간이 등록되어 있습니다.", "중복 알림", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                    if (addResult.Status == ResourceBreakAddStatus.Contained)
                    {
                        XtraMessageBox.Show("입력한 시간은 이미 등록된 휴식 시간에 포함됩니다.", "알림", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                    // The end time the model reports replaces the dialog's value and bounds both
                    // the activity search and the shift below.
                    endTime = addResult.EndTime;

                    _host.RefreshBreakCalendar(resource.ResourceCode);

                    // Selects editable activities on this resource that start within the break,
                    // both ends inclusive. They are sorted by start so earlier ones move first.
                    var activities = _host.Model.GetActivities(a => a.ResourceCode == resource.ResourceCode && a.StartTime >= startTime && a.StartTime <= endTime && !a.ReadOnly).OrderBy(a => a.StartTime).ToList();
                    foreach (var activity in activities)
                    {
                        // Each activity is moved past the break end, and then its duration and
                        // times are recalculated.
                        activity.ShiftAfterEndTime(endTime);
                        _host.Model.RecalcDuration(activity, false);
                        _host.Model.AdjustTimes(activity, false);
                        _host.RefreshNodes();
                    }
                    // The moved bars on the shown chart.
                    _host.RefreshSyncGanttTasks();
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are logged only, and the method returns false.
            _log.Error($"AddResourceBreak Error {ex}");
            return false;
        }
        return true;
    }
}
