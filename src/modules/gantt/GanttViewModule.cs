/*
 * Drives the SyncGantt chart for a host form. It loads the model's resources, activities and
 * precedences into the view. It maps view selections back to model activities, keeps zoom and
 * time-scale choices in the user configuration, and turns drag, resize, park and context-menu
 * actions into commands or dispatcher messages. All state comes through the host: model,
 * configuration, view and flags shared with the form such as SyncGanttViewInitialized,
 * SyncGanttViewLoaded, ReplicationSelecting and SyncModifyingEditStart. A bar edit runs in a fixed
 * order: TaskModifying validates the edit and may store an edited start, then TaskModified
 * consumes that start and issues the command. View work that needs a laid-out control is deferred
 * through BeginInvoke or a one-shot SizeChanged handler.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraSplashScreen;
using NLog;
using SmartGanttConfiguration;
using SmartGanttConfiguration.system;
using SmartGanttConfiguration.user;
using SyncPlanLite.application;
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.ports;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using SyncPlanLite.view.form;
using SyncPlanLite.viewmodel;
using SyncGantt.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.Data;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraLayout;
using SyncPlanLite.view.control.gantt.sync;
using SyncPlanLite.view.control.gantt.sync.mapper;

namespace SyncPlanLite.modules.gantt;

/// <summary>
/// SmartGanttForm 의 간트 기능 묶음 (SyncGantt 계열).
/// host 는 폼 본체(인스턴스 상태) — 폼에 남긴 얇은 래퍼는 여기에 위임한다.
/// </summary>
internal sealed partial class GanttViewModule : IGanttColoring, IGanttTaskSelection
{
    /// <summary>
    /// The logger is created under the SmartGanttForm type name, so this module's entries share the
    /// form's logger category.
    /// </summary>
    private static readonly Logger _log = LogManager.GetLogger(typeof(SmartGanttForm).FullName);

    /// <summary>
    /// A ScheduleId with this value marks an activity that has no schedule. Unparking such an
    /// activity flags it as Added in SyncGanttView_TaskModified.
    /// </summary>
    private const long UnscheduledScheduleId = -1L;

    /// <summary>
    /// The host's Model and SyncGanttView can change or be null, so each method reads them through
    /// the host at call time and guards where it needs to.
    /// </summary>
    private readonly IGanttViewHost _host;

    public GanttViewModule(IGanttViewHost host)
    {
        _host = host;
    }

    /// <summary>
    /// Rebuilds every bar color with a freshly created mapper for the current color criterion. It
    /// does nothing when no criterion is set or no model is loaded.
    /// </summary>
    public void ApplySyncGanttTaskColors()
    {
        var colorCode = _host.GanttDisplay.ColorCriterion;
        if (!string.IsNullOrEmpty(colorCode) && _host.Model != null)
        {
            _host.SyncGanttView.SetTaskColors(
                _host.NewActivityBarColorMapper().BuildColors(colorCode, _host.Model.Activities));
        }
    }

    /// <summary>
    /// The saved level, pixel width and unit name are read now, before any deferral, so the
    /// deferred action uses the values current at this call. A saved named level wins when the view
    /// accepts it. When the level is empty or ApplyTimeScale returns false, it falls back to the
    /// plain unit name with zero offsets.
    /// </summary>
    public void ApplySyncGanttUserTimeScale()
    {
        var level = _host.UserConfig.Gantt.SyncTimeScaleLevel;
        var pixels = _host.UserConfig.Gantt.SyncTimeScalePixelsPerUnit;
        var timeScaleName = _host.UserConfig.Gantt.TimeScale;

        ApplyWhenSyncGanttSized(() =>
        {
            if (!string.IsNullOrEmpty(level) && _host.SyncGanttView.ApplyTimeScale(level, (int)pixels))
            {
                return;
            }

            _host.SyncGanttView.SetActiveTimeScale(timeScaleName, 0, 0);
        });
    }

    /// <summary>
    /// Focusing is skipped in Overall mode because that mode shows the whole range. Once the form
    /// has a handle, the scroll is posted with BeginInvoke so that it runs after pending layout
    /// messages, and it still waits until the control has a width.
    /// </summary>
    public void FocusSyncGanttDate(DateTime date)
    {
        if (_host.SyncGanttView == null)
        {
            return;
        }

        if (_host.SystemConfig != null &&
            _host.SystemConfig.DefaultTimeScale == DefaultTimeScaleCriteria.Overall)
        {
            return;
        }

        if (_host.Form.IsHandleCreated)
        {
            _host.Form.BeginInvoke((Action)(() =>
                ApplyWhenSyncGanttSized(() => _host.SyncGanttView.SyncHorizontalScroll(date))));
        }
        else
        {
            ApplyWhenSyncGanttSized(() => _host.SyncGanttView.SyncHorizontalScroll(date));
        }
    }

    /// <summary>
    /// The saved level and pixel width describe the previous unit. When the unit name changes
    /// (compared ordinally, so a null previous value counts as a change), both are cleared, and
    /// ApplySyncGanttUserTimeScale then falls back to SetActiveTimeScale for the new unit.
    /// </summary>
    public void ForgetSyncGanttTimeScaleOnUnitChanged(string? previousTimeScale)
    {
        if (string.Equals(previousTimeScale, _host.UserConfig.Gantt.TimeScale, StringComparison.Ordinal))
        {
            return;
        }

        _host.UserConfig.Gantt.SyncTimeScaleLevel = string.Empty;
        _host.UserConfig.Gantt.SyncTimeScalePixelsPerUnit = 0;
    }

    /// <summary>
    /// Only the first selected task node counts. Node ids are activity ids as text, so an empty or
    /// non-numeric id (for example a non-task node) gives null.
    /// </summary>
    public Activity? GetSelectedSyncActivity()
    {
        var nodeId = _host.SyncGanttView?.GetFirstSelectNodeId();
        if (string.IsNullOrEmpty(nodeId) || !long.TryParse(nodeId, out var activityId))
        {
            return null;
        }

        return _host.Model?.GetActivityById(activityId);
    }

    /// <summary>
    /// Unlike GetSelectedSyncActivity, a missing or non-numeric main selection falls back to the
    /// bar selected in the unassigned strip.
    /// </summary>
    public Activity? GetSyncGanttFirstSelectedActivity()
    {
        var nodeId = _host.SyncGanttView?.GetFirstSelectNodeId();

        if (nodeId == null || !long.TryParse(nodeId, out var activityId))
        {
            return GetSyncGanttSelectedUnassignedActivity();
        }

        return _host.Model?.GetActivityById(activityId);
    }

    /// <summary>
    /// Uses the string-id lookup for each selected node and drops ids with no activity. The
    /// unassigned-strip selection is added only when none of the main selection resolves.
    /// </summary>
    public List<Activity> GetSyncGanttSelectedActivities()
    {
        var activities = new List<Activity>();
        var nodeIds = _host.SyncGanttView?.GetSelectNodeIds();

        foreach (var nodeId in nodeIds ?? Array.Empty<string>())
        {
            var activity = _host.Model?.GetActivityById(nodeId);
            if (activity != null)
            {
                activities.Add(activity);
            }
        }

        if (activities.Count == 0)
        {
            var unassignedActivity = GetSyncGanttSelectedUnassignedActivity();
            if (unassignedActivity != null)
            {
                activities.Add(unassignedActivity);
            }
        }

        return activities;
    }

    public Activity? GetSyncGanttSelectedActivity()
    {
        // long.TryParse returns false for null, so a missing view or an empty selection both yield
        // null here.
        if (!long.TryParse(_host.SyncGanttView?.GetFirstSelectNodeId(), out var activityId))
        {
            return null;
        }

        return _host.Model?.GetActivityById(activityId);
    }

    /// <summary>
    /// A resource code is returned only while no task node is selected, so clicking a resource row
    /// counts only when no bars are selected.
    /// </summary>
    public string? GetSyncGanttSelectedResourceCode()
    {
        if (_host.SyncGanttView != null && _host.SyncGanttView.IsEmptySelectNodeIds())
        {
            return _host.SyncGanttView.GetFirstSelectedResourceCode();
        }

        return null;
    }

    /// <summary>
    /// The flag is set before any wiring, so a second call never subscribes the handlers twice.
    /// Some handlers are bound through the host and others directly to this module. The saved zoom
    /// factor is applied before the context menu is wired.
    /// </summary>
    public void InitSyncGanttView()
    {
        if (_host.SyncGanttViewInitialized)
        {
            return;
        }

        _host.SyncGanttViewInitialized = true;
        _host.SyncGanttView.SetTextExtender(_host.TextExtender);
        _host.SyncGanttView.TaskSelectionChanged += _host.SyncGanttView_TaskSelectionChanged;
        _host.SyncGanttView.UnassignedTaskSelectionChanged += _host.SyncGanttView_UnassignedTaskSelectionChanged;
        _host.SyncGanttView.TaskDoubleClicked += SyncGanttView_TaskDoubleClicked;
        _host.SyncGanttView.TaskModifying += _host.SyncGanttView_TaskModifying;
        _host.SyncGanttView.TaskModified += _host.SyncGanttView_TaskModified;
        _host.SyncGanttView.PreviewPlacementResolver = _host.ResolveSyncGanttPreviewPlacement;
        _host.SyncGanttView.ResourceSelectionChanged += SyncGanttView_ResourceSelectionChanged;
        _host.SyncGanttView.ZoomFactorChanged += SyncGanttView_ZoomFactorChanged;
        _host.SyncGanttView.TimeScaleChanged += SyncGanttView_TimeScaleChanged;
        _host.SyncGanttView.ActivitySelected = OnSyncGanttActivitySelected;
        _host.SyncGanttView.TaskTooltipTextResolver = GetSyncGanttTaskToolTipText;

        _host.SyncGanttView.BringToFront();
        _host.SyncGanttView.SetZoomFactor(_host.UserConfig.Gantt.ZoomFactor);

        _host.WireSyncGanttContextMenu();
    }

    /// <summary>
    /// A bar in the unassigned strip is refreshed by reloading the whole view. Any other bar is
    /// updated in place.
    /// </summary>
    public void RefreshSyncGanttTask(Activity activity)
    {
        if (activity.IsUnassigned())
        {
            _host.RefreshSyncGanttView();
        }
        else
        {
            _host.SyncGanttView?.UpdateTask(activity);
        }
    }

    /// <summary>
    /// Pushes only activities flagged Updated, Added or IsRefresh, skipping hidden ones unless the
    /// user has full access. Violations are still judged for every changed activity, hidden ones
    /// included, and colors are rebuilt afterwards so new or moved bars pick up the current
    /// criterion.
    /// </summary>
    public void RefreshSyncGanttTasks()
    {
        if (_host.SyncGanttView == null || _host.Model == null)
        {
            return;
        }

        bool fullAccessRight = _host.Model.FullAccessRight;
        var changedActivities = _host.Model.Activities
            .Where(a => a.Updated || a.Added || a.IsRefresh)
            .ToList();

        foreach (var activity in changedActivities.Where(a => a.Visible || fullAccessRight))
        {
            // A parked bar is updated in the unassigned strip: an upsert puts it on the rows, out of the strip.
            if (activity.IsUnassigned()) _host.SyncGanttView.UpdateTask(activity);
            else _host.SyncGanttView.UpsertTask(activity);
        }

        _host.RefreshSyncGanttViolations(changedActivities);
        _host.ApplySyncGanttTaskColors();
    }

    /// <summary>
    /// Full reload: resources are ordered by DisplayOrder, activities exclude removed and
    /// task-removed ones (and hidden ones without full access), and precedences exclude removed
    /// links.
    /// </summary>
    public void RefreshSyncGanttView()
    {
        var resources = (_host.Model?.GetResources() ?? new List<Resource>()).OrderBy(r => r.DisplayOrder).ToList();
        bool fullAccessRight = _host.Model?.FullAccessRight ?? false;
        var activities = _host.Model?.Activities
                             ?.Where(a => a != null && !a.Removed && !a.TaskRemoved && (a.Visible || fullAccessRight))
                             .ToList() ??
                         new List<Activity>();
        var precedences = _host.Model?.Precedences?.Where(p => !p.Removed).ToList() ?? new List<Precedence>();
        // Stays null when there is no active scenario, and LoadModel receives it that way.
        var start = _host.Model?.ActiveScenario?.TimeScaleStartTime.Date;
        var holidays = _host.Model?.Holidays ?? new List<Holiday>();

        // The left edge is captured before LoadModel and restored after it, so a reload keeps the
        // user's scroll position. When nothing was captured (first load or Overall mode), the
        // scenario range and then the saved user time scale are applied instead.
        var viewDates = CaptureSyncGanttTimeScale();
        _host.SyncGanttView.LoadModel(resources, activities, precedences, start, holidays);
        if (!RestoreSyncGanttTimeScale(viewDates))
        {
            ApplySyncGanttTimeScale();
            _host.ApplySyncGanttUserTimeScale();
        }

        // Setting the loaded flag here lets the next reload capture the current time scale.
        _host.SyncGanttViewLoaded = true;
        _host.ApplySyncGanttTaskColors();
    }

    /// <summary>
    /// Rechecks each activity and each activity that precedes it through a non-removed link, then
    /// pushes the whole precedence list to the view. The HashSet ensures every activity is checked
    /// once. For example, with links A-&gt;C and B-&gt;C and input [C, A], it checks C, A and B,
    /// and skips A the second time.
    /// </summary>
    public void RefreshSyncGanttViolations(IEnumerable<Activity> activities)
    {
        if (_host.SyncGanttView == null || _host.Model?.Precedences == null || activities == null)
        {
            return;
        }

        var judged = new HashSet<long>();
        void Judge(Activity? candidate)
        {
            if (candidate != null && judged.Add(candidate.Id))
            {
                _host.Model.CheckViolation(candidate);
            }
        }

        foreach (var a in activities)
        {
            if (a == null)
            {
                continue;
            }

            Judge(a);
            var target = a;
            foreach (var p in _host.Model.GetPrecedences(p => !p.Removed && p.FollowingActivityId == target.Id))
            {
                Judge(_host.Model.GetActivityById(p.PrecedingActivityId));
            }
        }

        _host.SyncGanttView.RefreshPrecedenceViolations(_host.Model.Precedences);
    }

    /// <summary>
    /// The view calls this while dragging to ask where the bar would land. A replication bar is
    /// previewed as its origin, and the resource is the one under the cursor, else the activity's
    /// own. A proposed start before the scenario start is clamped to it. The start is turned into a
    /// process start, the model's placement preview is taken, and its bar window is returned. Null
    /// is returned whenever any lookup fails.
    /// </summary>
    public GanttBarWindow? ResolveSyncGanttPreviewPlacement(GanttPreviewPlacementRequest request)
    {
        if (_host.Model == null || !long.TryParse(request.ActivityId, out long activityId))
        {
            return null;
        }

        var activity = _host.Model.GetActivityById(activityId);
        if (activity == null)
        {
            return null;
        }

        if (activity.IsReplicationActivity())
        {
            activity = _host.Model.GetActivityById(activity.OriginId);
            if (activity == null)
            {
                return null;
            }
        }

        var resource = _host.Model.GetResource(request.ResourceCode) ?? _host.Model.GetResource(activity.ResourceCode);
        if (resource == null)
        {
            return null;
        }

        var barStart = request.ProposedBarStart;
        var scenarioStart = _host.Model.ActiveScenario.StartTime;
        if (barStart.CompareTo(scenarioStart) < 0)
        {
            barStart = scenarioStart;
        }

        var processStart = _host.Model.ResolveProcessStartFromBarStart(activity, resource, barStart);
        var preview = _host.Model.PreviewPlacement(activity, resource, processStart);
        if (preview == null)
        {
            return null;
        }

        return new GanttBarWindow(preview.Value.BarStart, preview.Value.BarEnd);
    }

    /// <summary>
    /// Tries the focus id first, then the changed ids, and marks the first one that exists as a
    /// node. The break stops the lazy candidate sequence, so later ids are never produced.
    /// </summary>
    public void SelectSyncGanttUndoTarget(ActivitiesChanged message)
    {
        foreach (long activityId in GetUndoSelectCandidateIds(message))
        {
            string nodeId = activityId.ToString();

            if (!_host.SyncGanttView.ExistNode(nodeId))
            {
                continue;
            }

            _host.MarkingSyncGanttNode(nodeId);

            break;
        }
    }

    /// <summary>
    /// Needs both the clicked activity and the clicked time. A replication bar is cropped through
    /// its origin activity.
    /// </summary>
    public void SyncGanttActivityCrop(SyncGanttContextMenuTarget? target)
    {
        if (_host.Model is null || target?.ActivityId is not { } activityId || target.ClickedTime is not { } clickedTime)
        {
            return;
        }

        var activity = _host.Model.GetActivityById(activityId);
        if (activity?.IsReplicationActivity() == true)
        {
            activity = _host.Model.GetActivityById(activity.OriginId);
        }

        if (activity is null)
        {
            return;
        }

        // Read-only activities get the dedicated crop command only when read-only editing is
        // enabled.
        // The crops go through the dispatcher to the edit service's bodies, which refresh the SyncGantt view.
        if (_host.SystemConfig.ReadOnlyActivityEditable && activity.ReadOnly)
        {
            _host.Form.Dispatcher.Send(new CropReadOnlyActivityAt(activity, clickedTime));
        }
        else
        {
            _host.Form.Dispatcher.Send(new CropActivityAt(activity, clickedTime));
        }
    }

    /// <summary>
    /// A target must carry an activity or a resource. An empty clipboard only shows a warning.
    /// </summary>
    public void SyncGanttPaste(SyncGanttContextMenuTarget? target)
    {
        if (target is null || (target.ActivityId is null && target.ResourceCode is null))
        {
            return;
        }

        if (_host.ClipBoard.Count() == 0)
        {
            _host.TextExtender.ShowMessageBox("PasteMenuMessage", "Warning", MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }
        else
        {
            // Right-clicking empty space on a resource row moves the paste point to that time and
            // resource. Clicking a bar leaves the clipboard's own location unchanged.
            if (target.ActivityId is null && target.ResourceCode is not null && target.ClickedTime is not null)
            {
                _host.ClipBoard.SetPasteLocation(target.ClickedTime.Value, target.ResourceCode);
            }

            _host.Form.Dispatcher.Send(new PasteActivities(_host.ClipBoard));
            _host.SyncClipBoardMovableHighlight();
        }
    }

    /// <summary>
    /// Runs after a drag or resize ends. PressCtrlKey is stored first, so it is updated even when
    /// the event is then ignored. Replication bars are edited through their origin activity.
    /// </summary>
    public void SyncGanttView_TaskModified(object? sender, GanttTaskModifiedEventArgs e)
    {
        _host.PressCtrlKey = e.PressCtrlKey;
        if (_host.Model == null || !long.TryParse(e.ActivityId, out long activityId))
        {
            return;
        }

        Activity activity = _host.Model.GetActivityById(activityId);
        if (activity == null)
        {
            return;
        }

        if (activity.IsReplicationActivity())
        {
            activity = _host.Model.GetActivityById(activity.OriginId);
            if (activity == null)
            {
                return;
            }
        }

        // An edited start from TaskModifying replaces the dragged start, and the end moves by the
        // same offset so the duration holds. Example: dragged 10:00-12:00 with edited start 09:30
        // gives offset -30 minutes and a bar of 09:30-11:30.
        DateTime barStart = e.NewStart;
        DateTime barEnd = e.NewEnd;
        DateTime? modifyingEditStart = _host.SyncModifyingEditStart;
        if (modifyingEditStart is { } editStart)
        {
            TimeSpan offset = editStart - e.NewStart;
            barStart = editStart;
            barEnd = e.NewEnd + offset;
        }

        // Clearing the stored start here keeps it from leaking into the next edit.
        _host.SyncModifyingEditStart = null;
        _host.SetModifyMode(true);

        // Parking moves the activity to the unassigned strip, keeping its times as a slot built
        // from the bar start and end.
        if (e.Kind == GanttModificationKind.Park)
        {
            _host.ExecuteCommand(new ActivityUnassignedCommand(_host.Form, activity, true, BuildActivityTimeSlot(activity, barStart, barEnd)));
            return;
        }

        // With Shift held, activities inside the campaign at the new start are merged into it, and
        // the activity is split off when it falls outside its campaign.
        if (e.PressShiftKey)
        {
            var insideActivities = _host.Model.GetCampaignInsideActivities(activity, barStart);
            if (insideActivities is { Count: > 0 })
            {
                _host.CampaignMerge(insideActivities, activity);
            }

            if (_host.Model.IsCampaignOutside(activity, barStart))
            {
                _host.CampaignDivision(activity);
            }
        }

        bool resizeEnd = e.Kind == GanttModificationKind.ResizeEnd;
        bool forceFixed = _host.AutoFixedOnEdit || activity.IsFixed;

        // Read-only activities that may be edited take a separate path without the resource and
        // approval checks below. An end resize passes the teardown-extended end. A move uses a
        // clone that carries the new resource and times.
        if (_host.SystemConfig.ReadOnlyActivityEditable && activity.ReadOnly)
        {
            if (resizeEnd)
            {
                _host.ExecuteCommand(new ReadOnlyActivityResizeRightXCommand(
                                         _host.Form,
                                         activity,
                                         e.NewResourceCode,
                                         barStart,
                                         barEnd,
                                         barEnd.AddMinutes(activity.GetConvertTeardownTime()),
                                         forceFixed,
                                         true));
            }
            else
            {
                var cloned = (Activity)activity.Clone();
                cloned.ResourceCode = e.NewResourceCode;
                cloned.StartTime = barStart;
                cloned.EndTime = barEnd;
                cloned.IsFixed = forceFixed;

                _host.ExecuteCommand(new ReadOnlyActivityMoveCommand(_host.Form, activity, cloned, true));
            }

            _host.RefreshGrid();
            RecalcDetailChartDataAfterModify(activity);

            return;
        }

        // Normal edits need an existing, editable target resource and an approval status the model
        // accepts. Otherwise a notification is shown and nothing changes.
        Resource? resource = _host.Model.GetResource(e.NewResourceCode);
        if (resource == null || !_host.Model.IsEditableResource(e.NewResourceCode))
        {
            _host.PopupInformationNotification("AccessRightMsg");
            return;
        }

        if (!_host.Model.IsApprovalStatus(activity.ApprovalStatus))
        {
            _host.PopupInformationNotification("AccessRightMsg");
            return;
        }

        // Only for a move or unpark without an edited start: the view's proposed bar start is
        // snapped to a valid process start, and the whole bar is shifted by the difference.
        // Example: a bar at 08:00-10:00 with a resolved start of 08:15 becomes 08:15-10:15.
        if (modifyingEditStart == null && e.NewBarStart is { } proposedStart &&
            e.Kind is GanttModificationKind.Move or GanttModificationKind.Unpark)
        {
            var resolvedStart = _host.Model.ResolveProcessStartFromBarStart(activity, resource, proposedStart);
            barEnd = barEnd.Add(resolvedStart - barStart);
            barStart = resolvedStart;
        }

        // Preparation time comes before the bar. When that would start before the scenario, the
        // preparation start is clamped to the scenario start and the bar start is pushed after it.
        // Example: scenario at 06:00, 30 minutes of preparation, bar at 06:10 gives preparation at
        // 06:00 and a bar at 06:30.
        DateTime start = barStart.AddMinutes(-activity.GetConvertPrepareTime());
        DateTime scenarioStart = _host.Model.ActiveScenario.StartTime;
        if (start.CompareTo(scenarioStart) < 0)
        {
            start = scenarioStart;
            barStart = scenarioStart.AddMinutes(activity.GetConvertPrepareTime());
        }

        DateTime end = barEnd.AddMinutes(activity.GetConvertTeardownTime());

        // An end resize only sets the clone's TeardownEndTime to the view's raw new end. The
        // resize command works out the rest.
        if (e.Kind == GanttModificationKind.ResizeEnd)
        {
            Activity resizedClone = (Activity)activity.Clone();
            resizedClone.TeardownEndTime = e.NewEnd;
            _host.ExecuteCommand(new ActivityResizeRightXCommand(_host.Form, activity, resizedClone));
            _host.RefreshGrid();
            RecalcDetailChartDataAfterModify(activity);

            return;
        }

        // An unscheduled activity coming out of the unassigned strip is flagged Added, which also
        // makes RefreshSyncGanttTasks pick it up.
        if (e.Kind == GanttModificationKind.Unpark && activity.ScheduleId == UnscheduledScheduleId)
        {
            activity.Added = true;
        }

        // The move clone carries all four times and the resolved resource. Ctrl state goes to the
        // command, and the grid and detail chart are refreshed afterwards.
        Activity moved = (Activity)activity.Clone();
        moved.ResourceCode = resource.ResourceCode;
        moved.PrepareStartTime = start;
        moved.StartTime = barStart;
        moved.EndTime = barEnd;
        moved.TeardownEndTime = end;
        moved.IsFixed = forceFixed;

        _host.ExecuteCommand(new ActivityMoveCommand(_host.Form, activity, moved, _host.PressCtrlKey));
        _host.RefreshGrid();
        RecalcDetailChartDataAfterModify(activity);

        return;
    }

    /// <summary>
    /// Runs when a drag or resize starts. Setting e.Cancel rejects the edit. The stored edit start
    /// is reset on every attempt, so only a value set during this validation reaches TaskModified.
    /// </summary>
    public void SyncGanttView_TaskModifying(object? sender, GanttTaskModifyingEventArgs e)
    {
        _host.PressCtrlKey = e.PressCtrlKey;
        _host.SyncModifyingEditStart = null;

        if (_host.Model == null || !long.TryParse(e.ActivityId, out long activityId))
        {
            return;
        }

        Activity activity = _host.Model.GetActivityById(activityId);
        if (activity == null)
        {
            return;
        }

        // Read-only activities skip every later check when read-only editing is enabled. Otherwise
        // they are refused with a notice.
        if (activity.ReadOnly)
        {
            if (_host.SystemConfig.ReadOnlyActivityEditable)
            {
                return;
            }

            _host.PopupInformationNotification("PlanStartTimeBeforeActivityNotEdit");
            e.Cancel = true;
            return;
        }

        // Activities inside the locked duration are refused without a message.
        if (activity.IsLockedDuration(_host.SystemConfig.UseParameterLockedDuration, _host.Model.GetLockedDuration()))
        {
            e.Cancel = true;
            return;
        }

        // Start-edge resizing is never allowed. End resizing depends on the right-edge resize
        // settings.
        if (e.Kind == GanttModificationKind.ResizeStart)
        {
            e.Cancel = true;
            return;
        }

        if (e.Kind == GanttModificationKind.ResizeEnd)
        {
            var rightX = _host.SystemConfig.ActivityRightXResize;
            bool endResizeAllowed = activity.ReadOnly ? rightX.ReadOnlyActivityEnabled : rightX.ActivityEnabled;
            if (!endResizeAllowed)
            {
                e.Cancel = true;
                return;
            }
        }

        // Any recorded progress locks the bar unless the model bypasses the progress lock. The
        // refusal is traced with the id and progress.
        decimal progress = activity.MfgOrderData.GetProgress();

        if (progress > 0 && !_host.Model.BypassProgressEditLock)
        {
            e.Cancel = true;
            DebugUtil.TraceLog($"Activity ID {activity.Id}, Progress {progress}, Editable false");
            DebugUtil.TraceActivity($"Activity ID {activity.Id}, Progress {progress}, Editable false");
            return;
        }

        DateTime proposedStart = e.ProposedStart;
        DateTime? accessibleStart = null;

        // Users without full access need an editable resource and an accepted approval status.
        // GetAccessible may then cancel the edit, or answer No with a substitute start, which is
        // stored for TaskModified.
        if (!_host.Model.FullAccessRight)
        {
            if (!_host.Model.IsEditableResource(activity.ResourceCode))
            {
                _host.PopupInformationNotification("AccessRightMsg");
                e.Cancel = true;
                return;
            }

            if (!_host.Model.IsApprovalStatus(activity.ApprovalStatus))
            {
                _host.PopupInformationNotification("AccessRightMsg");
                e.Cancel = true;
                return;
            }

            var (accessible, mainTime) = _host.GetAccessible(activity, proposedStart);

            if (accessible == DialogResult.Cancel)
            {
                e.Cancel = true;
                return;
            }

            if (accessible == DialogResult.No)
            {
                accessibleStart = mainTime;
                _host.SyncModifyingEditStart = accessibleStart;
            }
        }

        // The target resource is the one under the cursor, else the activity's current resource.
        // The edit is cancelled when neither is known.
        string? resourceCode = e.ProposedResourceCode ?? activity.ResourceCode;

        if (resourceCode == null)
        {
            e.Cancel = true;
            return;
        }

        // A non-blank message from IsAssignable means the placement is refused, and that message
        // is shown as the error.
        string notAssignableMessage = _host.IsAssignable(activity, resourceCode, proposedStart);

        if (!string.IsNullOrWhiteSpace(notAssignableMessage))
        {
            _host.TextExtender.ShowErrorMessageBox(
                string.Empty, notAssignableMessage, captionId: "NotAssignable");
            e.Cancel = true;
            return;
        }

        Resource? resource = _host.Model.GetResource(resourceCode);
        if (resource == null)
        {
            e.Cancel = true;
            return;
        }

        if (!_host.Model.IsCompatible(activityId, resource.ResourceCode))
        {
            _host.TextExtender.ShowMessageBox("NotAssignedResource", "Information", MessageBoxButtons.OK,
                MessageBoxIcon.Information);
            e.Cancel = true;
            return;
        }

        // A resource outside the planning scope needs explicit confirmation, and cancelling the
        // dialog cancels the edit.
        if (!resource.InScope)
        {
            using MessageForm msg = new MessageForm($"계획대상이 아닌 설비이므로 할당이 불가능합니다. 그래도 할당하시겠습니까?",
                                                    MessageForm.Question, "이동", "취소", null, null);

            if (msg.ShowDialog() == DialogResult.Cancel)
            {
                e.Cancel = true;
                return;
            }
        }

        // The edit dialog opens only when the settings ask for it and the moved clone touches
        // neither neighbour. If its preparation start equals the previous activity's end, or its
        // end equals the next activity's preparation start, the dialog is skipped. A confirmed
        // dialog may supply an edited start.
        if (IsShowEditForm(_host.UserConfig.Gantt, e.Kind))
        {
            Activity? prevActivity = _host.Model.GetActivityById(activity.PrevActivityId);
            Activity? nextActivity = _host.Model.GetActivityById(activity.NextActivityId);
            Activity movedClone = (Activity)activity.Clone();
            movedClone.UpdateStartTimeWithoutBreak(proposedStart);

            if (prevActivity == null || movedClone.PrepareStartTime != prevActivity.EndTime)
            {
                if (nextActivity == null || movedClone.EndTime != nextActivity.PrepareStartTime)
                {
                    if (!_host.ShowActivityModifyingEditDialog(
                            activity, proposedStart, accessibleStart, _host.PressCtrlKey, out DateTime? editedStart))
                    {
                        e.Cancel = true;
                    }
                    else if (editedStart.HasValue)
                    {
                        _host.SyncModifyingEditStart = editedStart;
                    }
                }
            }
        }

        // Configured node-modify actions run last and can still cancel an edit the dialog already
        // accepted.
        if (!_host.ExecuteEventActions(_host.SystemConfig.EventActions.NodeModifyActions, new EventArgs(), activity, resource))
        {
            e.Cancel = true;
        }

        return;
    }

    /// <summary>
    /// Ignored while SelectReplicationActivities is reselecting nodes, which prevents re-entry. A
    /// null id means the selection was cleared: highlight colors are restored, the custom grid
    /// filter is cleared and the multi data grid search is reset.
    /// </summary>
    public void SyncGanttView_TaskSelectionChanged(object? sender, string? activityId)
    {
        if (_host.ReplicationSelecting)
        {
            return;
        }

        _host.GanttSelection.Select(activityId);
        _host.VisibleRibbonPage();

        if (activityId == null)
        {
            if (_host.GanttDisplay.Highlight)
            {
                RestoreSyncGanttColors();
            }

            _host.CustomUIGridPanel.ClearActivityFilter();

            if (_host.MultiDataGridBtn.Checked)
            {
                _host.SearchMultiDataGridForActivity(null, true);
            }

            return;
        }

        if (!long.TryParse(activityId, out long id))
        {
            return;
        }

        Activity? activity = _host.Model?.GetActivityById(id);

        if (activity == null)
        {
            return;
        }

        // For a replication group the origin activity and its id drive every dependent view below.
        activity = SelectReplicationActivities(activity);
        activityId = activity.Id.ToString();

        _host.ActivityPropertyViewModel.Show(activity);

        _host.UpdateDetailView(activity);

        // The detail grid row is selected only when the grid or the multi data grid's second
        // toggle is shown. The multi data grid search is skipped when that grid started the
        // selection.
        if (_host.GridViewBtn.Checked || _host.MultiDataGrid.GetBarToggleSwitchItem2().Checked)
        {
            _host.SelectActivityDataGridRow(activityId);
        }

        _host.CustomUIGridPanel.ApplySelectedActivity(activity);

        if (_host.MultiDataGridBtn.Checked && !_host.MarkingFromMultiDataGrid2)
        {
            _host.SearchMultiDataGridForActivity(activity);
        }

        if (_host.SubGridBtn.Checked)
        {
            _host.SetSubGridData(activity);
        }

        if (_host.GanttDisplay.Highlight)
        {
            UpdateHighlightColor(activity);
        }

        return;
    }

    /// <summary>
    /// The unassigned strip's selection updates the ribbon and the property view only.
    /// </summary>
    public void SyncGanttView_UnassignedTaskSelectionChanged(object? sender, string? activityId)
    {
        _host.GanttSelection.Select(activityId);
        _host.VisibleRibbonPage();

        if (activityId == null || !long.TryParse(activityId, out long id))
        {
            return;
        }

        var activity = _host.Model?.GetActivityById(id);

        if (activity != null)
        {
            _host.ActivityPropertyViewModel.Show(activity);
        }
    }

    /// <summary>
    /// Re-syncs the detail grid row and the property view with the current chart selection.
    /// </summary>
    public void ApplyDetailGridSelection()
    {
        var activity = _host.GetSelectedSyncActivity();
        if (activity == null)
        {
            return;
        }

        _host.SelectActivityDataGridRow(activity.Id.ToString());
        _host.ActivityPropertyViewModel.Show(activity);
    }

    /// <summary>
    /// An empty (not null) item list means the inventory chart is limited to nothing, which happens
    /// when no items are selected or searched and the trend count exceeds the full-load limit.
    /// </summary>
    public bool IsInventoryProjectionRestricted()
    {
        IReadOnlyCollection<string>? codes = ResolveInventoryProjectionItemsOfCurrentSelection();
        return codes is { Count: 0 };
    }

    /// <summary>
    /// The first checked button in this order decides the mode. The custom chart uses the
    /// sub-resource mode as well, and the aux chart is hidden when no button is checked.
    /// </summary>
    public void RefreshSyncGanttAuxChart()
    {
        if (_host.SyncGanttView == null)
        {
            return;
        }

        if (_host.HistogramBtn.Checked)
        {
            LoadSyncGanttAuxData(SyncGantt.Controls.AuxChartMode.Histogram);
        }
        else if (_host.HumanChartBtn.Checked)
        {
            LoadSyncGanttAuxData(SyncGantt.Controls.AuxChartMode.HumanTime);
        }
        else if (_host.InvChartBtn.Checked)
        {
            LoadSyncGanttAuxData(SyncGantt.Controls.AuxChartMode.InventoryLevel);
        }
        else if (_host.SubResourceChartBtn.Checked)
        {
            LoadSyncGanttAuxData(SyncGantt.Controls.AuxChartMode.SubResource);
        }
        else if (_host.SCurveChartBtn.Checked)
        {
            LoadSyncGanttAuxData(SyncGantt.Controls.AuxChartMode.SOfDelay);
        }
        else if (_host.ResourceUsageGridBtn.Checked)
        {
            LoadSyncGanttAuxData(SyncGantt.Controls.AuxChartMode.ResourceGrid);
        }
        else if (_host.CustomChartBtn.Checked)
        {
            LoadSyncGanttAuxData(SyncGantt.Controls.AuxChartMode.SubResource);
        }
        else
        {
            _host.SyncGanttView.HideAuxChart();
        }
    }

    /// <summary>
    /// Hands the model's detail chart data (human resources and their capacities, inventory trends
    /// limited as for the current selection, sub-resource usage) to the SyncGantt view and shows the
    /// aux chart in the given mode.
    /// </summary>
    public void LoadSyncGanttAuxData(SyncGantt.Controls.AuxChartMode mode)
    {
        _host.SyncGanttView.LoadAuxData(
            _host.Model.HumanResources,
            _host.Model.HumanResourceCapacities,
            _host.Model.InventoryTrends,
            _host.Model.SubResourceUsageData,
            _host.Model.GetResource,
            mode,
            ResolveInventoryProjectionItemsOfCurrentSelection());
    }

    /// <summary>
    /// Reapplies the aux filters for the current first selection. A non-numeric or missing id
    /// clears them.
    /// </summary>
    public void RefreshSyncGanttSelectionFilter()
    {
        if (_host.SyncGanttView == null)
        {
            return;
        }

        var nodeId = _host.SyncGanttView.GetFirstSelectNodeId();
        OnSyncGanttActivitySelected(long.TryParse(nodeId, out var id) ? id : (long?)null);
    }

    /// <summary>
    /// Edits the origin for replication bars and returns false when the origin is missing. The
    /// clone gets the proposed start, and an accessible start then replaces only its StartTime. The
    /// dialog's answer and edited start are passed back unchanged.
    /// </summary>
    public bool ShowActivityModifyingEditDialog(Activity activity, DateTime proposedStart, DateTime? accessibleStart,
                                                bool pressCtrlKey, out DateTime? editedStart)
    {
        editedStart = null;

        if (activity.IsReplicationActivity())
        {
            Activity? replicationOriginActivity = _host.Model?.GetActivityById(activity.OriginId);
            if (replicationOriginActivity == null)
            {
                return false;
            }

            activity = replicationOriginActivity;
        }

        var cloned = (Activity)activity.Clone();
        cloned.UpdateStartTimeWithoutBreak(proposedStart);
        if (accessibleStart.HasValue)
        {
            cloned.StartTime = accessibleStart.Value;
        }

        return _host.ShowEditDialogForClone(activity, cloned, pressCtrlKey, false, false, true, out editedStart);
    }

    /// <summary>
    /// Only hides the aux chart when every chart button is off. Showing a chart is left to
    /// RefreshSyncGanttAuxChart.
    /// </summary>
    public void UpdateSyncGanttAuxVisibility()
    {
        if (_host.SyncGanttView == null)
        {
            return;
        }

        var anyChecked = _host.HistogramBtn.Checked || _host.HumanChartBtn.Checked || _host.InvChartBtn.Checked ||
                         _host.SubResourceChartBtn.Checked || _host.SCurveChartBtn.Checked || _host.ResourceUsageGridBtn.Checked || _host.CustomChartBtn.Checked;

        if (!anyChecked)
        {
            _host.SyncGanttView.HideAuxChart();
        }
    }

    /// <summary>
    /// Applies only while a detail grid is shown. Single quotes are doubled for the filter
    /// expression, so O'K becomes 'O''K'. Rows are then sorted by start time.
    /// </summary>
    public void ApplyDetailGridResourceFilter(string resourceCode)
    {
        if (string.IsNullOrEmpty(resourceCode))
        {
            return;
        }

        if (!_host.GridViewBtn.Checked && !_host.MultiDataGrid.GetBarToggleSwitchItem2().Checked)
        {
            return;
        }

        ColumnView colView = (ColumnView)_host.ActivityDataGrid.GetGridView();
        colView.Columns["ResourceCode"].FilterInfo = new ColumnFilterInfo($"[ResourceCode] == '{resourceCode.Replace("'", "''")}'");
        colView.Columns["StartTime"].SortOrder = ColumnSortOrder.Ascending;
    }

    /// <summary>
    /// Sets the view to the scenario's date range, posting it with BeginInvoke once the form has a
    /// handle. Overall mode keeps its own range.
    /// </summary>
    public void ApplySyncGanttTimeScale()
    {
        if (_host.Model?.ActiveScenario == null)
        {
            return;
        }

        if (_host.SystemConfig != null &&
            _host.SystemConfig.DefaultTimeScale == DefaultTimeScaleCriteria.Overall)
        {
            return;
        }

        var start = _host.Model.ActiveScenario.TimeScaleStartTime.Date;
        var end = _host.Model.ActiveScenario.EndTime.Date;

        if (_host.Form.IsHandleCreated)
        {
            _host.Form.BeginInvoke((Action)(() => _host.SyncGanttView.SetTimeScale(start, end)));
        }
        else
        {
            _host.SyncGanttView.SetTimeScale(start, end);
        }
    }

    /// <summary>
    /// Runs the action at once when the control already has a width. Otherwise it registers a
    /// handler that waits for the first positive width, unsubscribes itself and runs the action
    /// once, posted through BeginInvoke when a handle exists. Each pending call registers its own
    /// handler.
    /// </summary>
    public void ApplyWhenSyncGanttSized(Action apply)
    {
        if (_host.SyncGanttView == null)
        {
            return;
        }

        if (_host.SyncGanttView.Width > 0)
        {
            apply();

            return;
        }

        void OnSizeChanged(object? sender, EventArgs e)
        {
            if (_host.SyncGanttView == null || _host.SyncGanttView.Width <= 0)
            {
                return;
            }

            _host.SyncGanttView.SizeChanged -= OnSizeChanged;

            if (_host.Form.IsHandleCreated)
            {
                _host.Form.BeginInvoke(apply);
            }
            else
            {
                apply();
            }
        }

        _host.SyncGanttView.SizeChanged += OnSizeChanged;
    }

    /// <summary>
    /// Stores the view's current scale inside the control and returns the left visible date. Null
    /// before the first load or in Overall mode tells RefreshSyncGanttView to apply the default
    /// scale instead.
    /// </summary>
    public DateTime? CaptureSyncGanttTimeScale()
    {
        if (_host.SyncGanttView == null || !_host.SyncGanttViewLoaded)
        {
            return null;
        }

        if (_host.SystemConfig != null &&
            _host.SystemConfig.DefaultTimeScale == DefaultTimeScaleCriteria.Overall)
        {
            return null;
        }

        _host.SyncGanttView.CaptureTimeScale();
        var (left, _) = _host.SyncGanttView.GetCurrentViewDates();

        return left;
    }

    public Activity? GetSyncGanttSelectedUnassignedActivity()
    {
        var nodeId = _host.SyncGanttView?.GetUnassignedSelectNodeId();

        if (nodeId == null || !long.TryParse(nodeId, out var activityId))
        {
            return null;
        }

        return _host.Model?.GetActivityById(activityId);
    }

    /// <summary>
    /// Any exception while building the tooltip is logged and turned into null, so the view never
    /// sees it.
    /// </summary>
    public string? GetSyncGanttTaskToolTipText(long activityId)
    {
        try
        {
            var activity = _host.Model?.GetActivityById(activityId);
            return activity == null ? null : GetNodeToolTipText(activity);
        }
        catch (Exception ex)
        {
            _log.Error($"GetSyncGanttTaskToolTipText Exception {ex}");
        }

        return null;
    }

    /// <summary>
    /// Narrows the aux charts to the selection. With no activity, only searched items filter the
    /// inventory, and human and sub-resource charts show everything. With an activity, the
    /// resolver's codes apply, and the sub-resource filter is dropped while the custom chart is on.
    /// Empty code lists become null through FilterOrAll, meaning no restriction.
    /// </summary>
    public void OnSyncGanttActivitySelected(long? activityId)
    {
        if (_host.SyncGanttView == null || _host.Model == null)
        {
            return;
        }

        var activity = activityId is { } activityIds ? _host.Model.GetActivityById(activityIds) : null;

        if (activity == null)
        {
            var searched = WithSearchedItems(new List<string>());
            _host.SyncGanttView.ApplySelectionFilter(null, null, FilterOrAll(searched));
            RefreshInventoryProjection(searched);
            RefreshPlanGuideAuxDataOnSelection();
            return;
        }

        var codes = ActivityAuxFilterResolver.Resolve(activity, _host.Model.HumanResources);
        var itemCodes = WithSearchedItems(codes.InventoryItemCodes);
        _host.SyncGanttView.ApplySelectionFilter(
            FilterOrAll(codes.HumanCodes),
            _host.CustomChartBtn.Checked ? null : FilterOrAll(codes.SubResourceCodes),
            FilterOrAll(itemCodes));
        RefreshInventoryProjection(itemCodes);
        RefreshPlanGuideAuxDataOnSelection();
    }

    /// <summary>
    /// Bars on the unassigned resource code do not affect the detail charts, so no recalculation is
    /// done for them.
    /// </summary>
    public void RecalcDetailChartDataAfterModify(Activity activity)
    {
        if (activity.ResourceCode == "unassigned")
        {
            return;
        }

        _host.RecalcDetailChartData();
    }

    /// <summary>
    /// Only reloads inventory trends while the inventory chart is shown.
    /// </summary>
    public void RefreshInventoryProjection(List<string> codes)
    {
        if (!_host.InvChartBtn.Checked || _host.SyncGanttView == null || _host.Model == null)
        {
            return;
        }

        _host.SyncGanttView.RefreshInventoryTrendAuxData(_host.Model.InventoryTrends, ResolveInventoryProjectionItems(codes));
    }

    public void RefreshPlanGuideAuxDataOnSelection()
    {
        if (_host.CustomChartBtn.Checked)
        {
            _host.RefreshSyncGanttAuxData();
        }
    }

    /// <summary>
    /// Three outcomes: explicit codes are returned as they are. With no codes and more trends than
    /// a positive limit, an empty array means show none. Otherwise null means show all. Example:
    /// with a limit of 200 and 350 trends, no codes gives an empty array, while a limit of 0 always
    /// gives null.
    /// </summary>
    public IReadOnlyCollection<string>? ResolveInventoryProjectionItems(List<string> codes)
    {
        if (codes.Count > 0)
        {
            return codes;
        }

        int limit = _host.SystemConfig?.InventoryChartFullLoadItemLimit ?? 0;
        int totalCount = _host.Model?.InventoryTrends?.Count ?? 0;
        if (limit > 0 && totalCount > limit)
        {
            return Array.Empty<string>();
        }

        return null;
    }

    /// <summary>
    /// Combines the selected activity's inventory items with the searched items before applying the
    /// limit rule.
    /// </summary>
    public IReadOnlyCollection<string>? ResolveInventoryProjectionItemsOfCurrentSelection()
    {
        var activity = _host.GetSyncGanttSelectedActivity();
        var fromActivity = activity != null
                               ? ActivityAuxFilterResolver.Resolve(activity, _host.Model?.HumanResources).InventoryItemCodes
                               : new List<string>();

        return ResolveInventoryProjectionItems(WithSearchedItems(fromActivity));
    }

    /// <summary>
    /// Rebuilds the normal criterion colors after a highlight and leaves the bars as they are when
    /// no criterion is set.
    /// </summary>
    public void RestoreSyncGanttColors()
    {
        if (_host.Model == null)
        {
            return;
        }

        var colorCode = _host.GanttDisplay.ColorCriterion;
        if (!string.IsNullOrEmpty(colorCode))
        {
            _host.SyncGanttView.SetTaskColors(
                _host.NewActivityBarColorMapper().BuildColors(colorCode, _host.Model.Activities));
        }
    }

    /// <summary>
    /// A captured left date outside the scenario's date range is replaced by the range start. The
    /// restore runs at once when the control has a width, is posted when it has a handle, and
    /// otherwise runs at once. It returns true whenever a date was captured.
    /// </summary>
    public bool RestoreSyncGanttTimeScale(DateTime? previousLeft)
    {
        if (!previousLeft.HasValue || _host.SyncGanttView == null)
        {
            return false;
        }

        var left = previousLeft.Value;
        var rangeStart = _host.Model?.ActiveScenario?.TimeScaleStartTime.Date;
        var rangeEnd = _host.Model?.ActiveScenario?.EndTime.Date;
        if (rangeStart.HasValue && rangeEnd.HasValue)
        {
            if (left < rangeStart.Value || left > rangeEnd.Value)
            {
                left = rangeStart.Value;
            }
        }

        void Apply()
        {
            _host.SyncGanttView.RestoreCapturedTimeScale();
            _host.SyncGanttView.SyncHorizontalScroll(left);
        }

        if (_host.SyncGanttView.Width > 0)
        {
            Apply();
        }
        else
        {
            if (_host.Form.IsHandleCreated)
            {
                _host.Form.BeginInvoke((Action)Apply);
            }
            else
            {
                Apply();
            }
        }

        return true;
    }

    /// <summary>
    /// With replication on and more than one resource, the origin and all its replications are
    /// selected together. The flag stops SyncGanttView_TaskSelectionChanged from re-entering, and
    /// finally clears it even if SelectNodes throws. The input is returned when the origin is
    /// missing or has no node, and an origin without other replications is returned without
    /// reselecting.
    /// </summary>
    public Activity SelectReplicationActivities(Activity activity)
    {
        if (!_host.SystemConfig.UseReplicationActivity || activity.ResourceCnt <= 1)
        {
            return activity;
        }

        var originActivity = activity.IsReplicationActivity() ? _host.Model?.GetActivityById(activity.OriginId) : activity;
        if (originActivity == null)
        {
            return activity;
        }

        var originNodeId = originActivity.Id.ToString();
        if (!_host.SyncGanttView.ExistNode(originNodeId))
        {
            return activity;
        }

        var replicationNodeIds = new List<string>();
        foreach (var replicationId in originActivity.ReplicationActivities)
        {
            if (replicationId != originActivity.Id)
            {
                replicationNodeIds.Add(replicationId.ToString());
            }
        }

        if (replicationNodeIds.Count == 0)
        {
            return originActivity;
        }

        replicationNodeIds.Add(originNodeId);

        _host.ReplicationSelecting = true;
        try
        {
            _host.SyncGanttView.SelectNodes(replicationNodeIds);
        }
        finally
        {
            _host.ReplicationSelecting = false;
        }

        return originActivity;
    }

    /// <summary>
    /// A null or empty resource code leaves the grid filter untouched, because
    /// ApplyDetailGridResourceFilter returns early.
    /// </summary>
    public void SyncGanttView_ResourceSelectionChanged(object? sender, string? resourceCode)
    {
        if (_host.ResourcePropertyViewBtn.Checked)
        {
            _host.SetResourcePropertyControl(resourceCode);
        }

        ApplyDetailGridResourceFilter(resourceCode);
    }

    /// <summary>
    /// Goes through the dispatcher as the ribbon's edit does. Ids that do not resolve to an
    /// activity are ignored.
    /// </summary>
    public void SyncGanttView_TaskDoubleClicked(object? sender, string activityId)
    {
        if (activityId == null || !long.TryParse(activityId, out long id))
        {
            return;
        }

        Activity? activity = _host.Model?.GetActivityById(id);

        if (activity == null)
        {
            return;
        }

        // The edit goes through the dispatcher as the ribbon's edit does (the command's body looks for a mainGantt node).
        _host.Form.Dispatcher.Send(new EditActivity(activity));
    }

    /// <summary>
    /// Persists the view's zoom level and pixel width so ApplySyncGanttUserTimeScale can restore
    /// them later.
    /// </summary>
    public void SyncGanttView_TimeScaleChanged(object? sender, GanttTimeScaleChangedEventArgs e)
    {
        _host.UserConfig.Gantt.SyncTimeScaleLevel = e.ZoomLevelName;
        _host.UserConfig.Gantt.SyncTimeScalePixelsPerUnit = e.PixelsPerUnit;
    }

    public void SyncGanttView_ZoomFactorChanged(object? sender, int zoomFactor)
    {
        _host.UserConfig.Gantt.ZoomFactor = zoomFactor;
    }

    /// <summary>
    /// Adds the host's searched items without duplicates. The same list instance is returned when
    /// nothing is searched.
    /// </summary>
    public List<string> WithSearchedItems(List<string> itemCodes)
    {
        if (_host.SelectedItems.Count == 0)
        {
            return itemCodes;
        }

        return itemCodes.Concat(_host.SelectedItems).Distinct().ToList();
    }

    /// <summary>
    /// Builds the slot as preparation start, start, start, end, end and teardown end, using the
    /// activity's preparation and teardown minutes. Example: 10:00-12:00 with 30 and 15 minutes
    /// gives 09:30, 10:00, 10:00, 12:00, 12:00 and 12:15.
    /// </summary>
    public ActivityTimeSlot BuildActivityTimeSlot(Activity activity, DateTime start, DateTime end)
    {
        return new ActivityTimeSlot(start.AddMinutes(-1 * activity.GetConvertPrepareTime()), start, start, end, end,
                                    end.AddMinutes(1 * activity.GetConvertTeardownTime()));
    }

    /// <summary>
    /// An empty list becomes null, which the view reads as no filter.
    /// </summary>
    public IReadOnlyCollection<string>? FilterOrAll(List<string> codes)
    {
        return codes.Count > 0 ? codes : null;
    }

    /// <summary>
    /// Lazy sequence: the focus id comes first, and it may appear again among the changed ids.
    /// </summary>
    public IEnumerable<long> GetUndoSelectCandidateIds(ActivitiesChanged message)
    {
        if (message.FocusActivityId.HasValue)
        {
            yield return message.FocusActivityId.Value;
        }

        foreach (long activityId in message.ActivityIds)
        {
            yield return activityId;
        }
    }

    /// <summary>
    /// Resize edits use the modify-time popup setting, and every other kind uses the move popup
    /// setting.
    /// </summary>
    public bool IsShowEditForm(GanttConfiguration config, GanttModificationKind kind)
    {
        return kind is GanttModificationKind.ResizeStart or GanttModificationKind.ResizeEnd
                   ? config.ShowPopupAtModifyingTime
                   : config.ShowPopupAtMoveActivity;
    }

    /// <summary>
    /// A reset first loads empty lists so the cleared plan's bars disappear. The scenario range is
    /// set before Initialize applies the user configuration, the saved user scale is applied once
    /// the control is sized, and the view history is invalidated.
    /// </summary>
    public void InitializeGantt(bool isReset = true)
    {
        _log.Debug($"{nameof(InitializeGantt)}");

        DateTime start = _host.Model.ActiveScenario.TimeScaleStartTime.Date;
        DateTime end = _host.Model.ActiveScenario.EndTime.Date;

        // A reset empties the shown chart of the cleared plan's rows and bars.
        if (isReset)
        {
            _host.SyncGanttView.LoadModel(new List<Resource>(), new List<Activity>());
        }

        // SyncGantt 스케일 설정
        _host.SyncGanttView.SetTimeScale(start, end);

        _host.SyncGanttView.Initialize(_host.UserConfig);
        ApplySyncGanttUserTimeScale();

        _host.InvalidateViewHistory();
    }

    /// <summary>
    /// Rekeys division colors from division code to division name wherever a resource has that
    /// code, keeping unmatched keys as they are and using an empty name for a null one. If two keys
    /// map to the same name, Add throws, and the catch keeps the previous colors.
    /// </summary>
    public void UpdateDivisionColors(List<Resource> resources)
    {
        if (_host.UserConfig.Gantt.Colors == null || resources == null || resources.Count == 0)
            return;
        try
        {
            var updatedColors = new Dictionary<string, string>();

            foreach (var colorPair in _host.UserConfig.Gantt.Colors.DivisionColors)
            {
                string divisionName = colorPair.Key;
                Resource matchingResource = resources.Find(r => r.DivisionCode == divisionName);
                updatedColors.Add(matchingResource == null ? divisionName : matchingResource.DivisionName ?? "",
                                  colorPair.Value);
            }

            _host.UserConfig.Gantt.Colors.DivisionColors = updatedColors;
        }
        catch (Exception ex)
        {
            _log.Error($"UpdateDivisionColors Error {ex}");
        }
    }

    /// <summary>
    /// Division colors and the resource table are prepared before the chart reloads. A failure
    /// during the chart reload is logged and not rethrown, and the elapsed time is traced either
    /// way.
    /// </summary>
    public void LoadGanttTable()
    {
        Stopwatch sw = new Stopwatch();
        sw.Start();

        _host.UpdateDivisionColors(_host.Model.GetResources());
        _host.LoadResourceTable();

        try
        {
            RefreshSyncGanttView();
        }
        catch (Exception ex)
        {
            _log.Error(ex, "SyncGantt 뷰 갱신 실패");
        }

        sw.Stop();
        DebugUtil.TraceMethodSpeed(sw);
    }

    /// <summary>
    /// Passes the view the codes of resources whose computed flag ends up false. A resource with
    /// quantity above 1 is always passed. With the campaign layer on, a resource with more than one
    /// campaign holding two or more editable activities takes its flag from CampaignSingleRow.
    /// Example: campaigns X with 3, Y with 2 and Z with 1 activity make 2 such groups. Any other
    /// resource takes nodesOverlaid.
    /// </summary>
    public void SetNodesOverlaid(bool nodesOverlaid)
    {
        _host.SyncGanttView.SetNodesOverlaid(nodesOverlaid);

        var campaignLayer = _host.SystemConfig.GanttNode.CampaignDisplayLayer.Visible;
        var activitiesByResource =
            campaignLayer ? _host.Model.GetActivities(a => !a.ReadOnly).ToLookup(a => a.ResourceCode) : null;

        var alwaysLanedResources = new List<string>();

        foreach (var resource in _host.Model.Resources.Values)
        {
            bool alwaysLaned = nodesOverlaid;

            if (resource.Quantity > 1)
            {
                alwaysLaned = false;
            }
            else if (campaignLayer)
            {
                int campaignRowCount =
                    activitiesByResource[resource.ResourceCode].GroupBy(a => a.CampaignId ?? "")
                                                               .Count(g => g.Count() > 1);

                if (campaignRowCount > 1)
                {
                    alwaysLaned = _host.UserConfig.Gantt.CampaignSingleRow;
                }
            }

            if (!alwaysLaned && !string.IsNullOrEmpty(resource.ResourceCode))
            {
                alwaysLanedResources.Add(resource.ResourceCode);
            }
        }

        _host.SyncGanttView.SetAlwaysLanedResources(alwaysLanedResources);
    }

    /// <summary>
    /// Runs in order: guide lines, schedule time, table and chart load, focus date, Overall view,
    /// lane settings, then view history invalidation. Modify mode is switched off first.
    /// </summary>
    public void UpdateGantt()
    {
        Stopwatch sw = Stopwatch.StartNew();

        _host.SetModifyMode(false);

        UpdateFixDuration();
        UpdateLockedDuration();
        _host.SyncGanttView.SetGuideLine("PlanStart", _host.Model.ActiveScenario.StartTime, true);
        _host.SetScheduleTime();

        LoadGanttTable();

        FocusSyncGanttDate(_host.GetFocusDate());

        if (_host.SystemConfig.DefaultTimeScale == DefaultTimeScaleCriteria.Overall)
        {
            _host.SetViewAll();
        }

        _host.SetNodesOverlaid(_host.UserConfig.Gantt.NodesOverlaid);
        _host.SyncGanttView?.SetShowHiddenSeams(_host.UserConfig.Gantt.ShowHiddenSeams);
        _host.SyncGanttView?.SetHideNonWorking(_host.UserConfig.Gantt.HideNonWorking);

        _host.InvalidateViewHistory();

        sw.Stop();
        _log.Debug($"[로드 속도] UpdateGantt 총 소요시간:  {sw.Elapsed}");
    }

    /// <summary>
    /// The fix-duration guide line is drawn only when that parameter is enabled.
    /// </summary>
    public void UpdateFixDuration()
    {
        if (!_host.SystemConfig.UseParameterFixDuration)
        {
            return;
        }

        var fixStart = _host.Model.GetFixDuration();
        _host.SyncGanttView.SetGuideLine("FixDuration", fixStart, true);
    }

    public void UpdateLockedDuration()
    {
        if (!_host.SystemConfig.UseParameterLockedDuration)
        {
            return;
        }

        var fixStart = _host.Model.GetLockedDuration();
        _host.SyncGanttView.SetGuideLine("LockedDuration", fixStart, true);
    }

    /// <summary>
    /// Picks the date the chart scrolls to. Today means the day before the scenario start, but not
    /// earlier than the time-scale start. Example: scenario start on day 10 and time-scale start on
    /// day 8 gives day 9. A missing schedule range falls back to the current time.
    /// </summary>
    public DateTime GetFocusDate()
    {
        DateTime today = _host.Model.ActiveScenario.StartTime.Date;
        DateTime yesterday = today.AddDays(-1);
        DateTime targetDate = _host.Model.ActiveScenario.TimeScaleStartTime.Date;

        DateTime? focusDate = _host.SystemConfig.TimeScaleFocusDateCriteria switch
        {
            TimeScaleFocusDateCriteria.Schedule => _host.ScheduleStartEnd?.StartTime.Date,
            TimeScaleFocusDateCriteria.ExceptReadOnly => _host.ScheduleStartEndExceptReadOnly?.StartTime.Date,
            TimeScaleFocusDateCriteria.Today => (yesterday.CompareTo(targetDate) >= 0
                                                     ? yesterday
                                                     : targetDate),
            _ => yesterday
        };

        focusDate ??= DateTime.Now;
        return focusDate.Value;
    }

    /// <summary>
    /// The template comes from the system or the user configuration. Null is returned when the
    /// template is blank or produces only whitespace.
    /// </summary>
    public string? GetNodeToolTipText(Activity activity)
    {
        string tipText =
            _host.UserConfig.Gantt.UseSystemToolTipText
                ? _host.SystemConfig.GanttNode.ToolTipText
                : _host.UserConfig.Gantt.ToolTipText;

        if (string.IsNullOrWhiteSpace(tipText))
        {
            return null;
        }

        var line = activity.GetToolTipText(tipText, _host.SystemConfig.ActivityDataGrid.Columns);
        if (!string.IsNullOrWhiteSpace(line))
        {
            return line;
        }

        return null;
    }

    /// <summary>
    /// A null activity leaves every view unchanged.
    /// </summary>
    public void RefreshSelectionViews(Activity selectAct)
    {
        if (selectAct == null)
        {
            return;
        }

        UpdateHighlightColor(selectAct);
        _host.UpdateDetailView(selectAct);
        _host.ActivityPropertyViewModel.Show(selectAct);

        if (_host.SubGridBtn.Checked)
        {
            _host.SetSubGridData(selectAct);
        }
    }

    /// <summary>
    /// A non-empty code overrides the color criterion. Highlighting needs the ribbon's highlight
    /// group and a criterion other than None. The value is read from the activity, or from its
    /// resource when the criterion's table is Resource, and a null value skips highlighting.
    /// </summary>
    public void UpdateHighlightColor(Activity activity, string code = "")
    {
        if (!_host.GanttDisplay.Highlight)
        {
            return;
        }

        string? highlightCriteria = "";
        if (code != null && code != "")
        {
            highlightCriteria = code;
        }
        else
        {
            highlightCriteria = _host.GanttDisplay.ColorCriterion;
        }

        if (_host.SystemConfig.Ribbon.HighlightBarButtonGroupVisible && highlightCriteria != "None")
        {
            string? columnValue =
                FieldUtil.GetPropValue(activity, highlightCriteria)
                        ?.ToString();

            string tableName =
                _host.SystemConfig.Ribbon.ColorInfos.First(i => i.Code == highlightCriteria).TableName;

            if (tableName == "Resource")
            {
                columnValue =
                    FieldUtil.GetPropValue(_host.Model.GetResource(activity.ResourceCode), highlightCriteria)
                            ?.ToString();
            }

            if (columnValue != null)
            {
                HighlightNodeColor(tableName, highlightCriteria ?? string.Empty, columnValue, true);
            }
        }
    }

    /// <summary>
    /// Every activity whose value equals the chosen one gets the first default color, and all
    /// others turn light gray. When isMarked is false, nothing changes.
    /// </summary>
    public void HighlightNodeColor(string tableName, string columnName, string columnValue, bool isMarked)
    {
        if (!isMarked)
        {
            return;
        }

        Color matchColor = Constants.DefaultColors[0];
        var colors = new Dictionary<long, Color>(_host.Model.Activities.Count);

        foreach (var activity in _host.Model.Activities)
        {
            string? highlightValue = ResolveHighlightValue(activity, tableName, columnName);
            colors[activity.Id] = highlightValue == columnValue ? matchColor : Color.LightGray;
        }

        _host.SyncGanttView.SetTaskColors(colors);
    }

    /// <summary>
    /// Matches the precedence display method case-insensitively.
    /// </summary>
    public bool IsPrecedenceShowOnMouseOver()
    {
        return string.Equals(_host.UserConfig.Gantt.PrecedenceShowMethod, "mouseover", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// An overlay covers the form while every bar color is rebuilt for the chosen code. A null code
    /// does nothing.
    /// </summary>
    public void ChangeActivityColor(string? code)
    {
        if (code == null)
        {
            return;
        }

        _host.SplashScreenHandler = SplashScreenManager.ShowOverlayForm(_host.Form);

        _host.SyncGanttView.SetTaskColors(
            _host.NewActivityBarColorMapper().BuildColors(code, _host.Model.Activities));

        SplashScreenManager.CloseOverlayForm(_host.SplashScreenHandler);
    }

    void IGanttColoring.ApplyColorCriterion(string code)
    {
        ChangeActivityColor(code);
    }

    void IGanttColoring.Highlight(Activity activity, string code)
    {
        UpdateHighlightColor(activity, code);
    }

    /// <summary>
    /// The selection interface maps to the chart's main selection, with the unassigned strip used
    /// as a fallback for the target members.
    /// </summary>
    Activity? IGanttTaskSelection.SelectedActivity => GetSelectedSyncActivity();

    Activity? IGanttTaskSelection.TargetActivity => GetSyncGanttFirstSelectedActivity();

    List<Activity> IGanttTaskSelection.TargetActivities => GetSyncGanttSelectedActivities();

    IReadOnlyList<string> IGanttTaskSelection.SelectedTaskIds => _host.SyncGanttView.GetSelectNodeIds();

    bool IGanttTaskSelection.IsEmpty => _host.SyncGanttView.IsEmptySelectNodeIds();

    string? IGanttTaskSelection.PrimaryTaskId => _host.SyncGanttView.GetPrimarySelectNodeId();

    /// <summary>
    /// Reads the criterion from the activity's resource for the Resource table, and from the
    /// activity otherwise.
    /// </summary>
    public string? ResolveHighlightValue(Activity activity, string tableName, string criterion)
    {
        if (tableName == "Resource")
        {
            return FieldUtil.GetPropValue(_host.Model.GetResource(activity.ResourceCode), criterion)?.ToString();
        }

        return FieldUtil.GetPropValue(activity, criterion)?.ToString();
    }
}
