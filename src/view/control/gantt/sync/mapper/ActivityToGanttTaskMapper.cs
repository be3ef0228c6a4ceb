/*
 * Projects an Activity onto a SyncGantt GanttTask: name, dates, progress, colours, optional
 * prepare and teardown segments, bar style and caption overrides. Project issues a task id through
 * ActivityIdMap and then calls ApplyProjection, which can also be called again on an existing task
 * to refresh it. The display settings properties are read on every projection, so changes to them
 * apply on the next call.
 */
using SkiaSharp;
using SyncGantt.Models;
using SyncPlanLite.entity;
using SyncPlanLite.util;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

public sealed class ActivityToGanttTaskMapper
{
    private static readonly SKColor CutBorderColor = new(0x80, 0x80, 0x80);
    private const float CutBorderWidth = 2f;

    public TaskBarStyle? BaseBarStyle { get; set; }

    public ProgressDisplaySettings? ProgressDisplay { get; set; }

    public FixedDisplaySettings? FixedDisplay { get; set; }

    public CaptionDisplaySettings? CaptionDisplay { get; set; }

    public bool PrepareSegmentVisible { get; set; }

    public bool TeardownSegmentVisible { get; set; }

    // ===================================================================
    //  allocate
    // ===================================================================

    public GanttTask Project(Activity activity, ActivityIdMap idMap)
    {
        if (activity == null) throw new ArgumentNullException(nameof(activity));
        if (idMap == null) throw new ArgumentNullException(nameof(idMap));
        // The id comes from the shared map, so the same activity always projects to the same task
        // id.
        var task = new GanttTask { Id = idMap.GetOrCreateTaskId(activity.Id) };
        ApplyProjection(activity, task);
        return task;
    }

    // ===================================================================
    //  reproject
    // ===================================================================

    public void ApplyProjection(Activity activity, GanttTask task)
    {
        if (activity == null) throw new ArgumentNullException(nameof(activity));
        if (task == null) throw new ArgumentNullException(nameof(task));
        task.Name = ResolveName(activity);
        task.Mode = SchedulingMode.ManuallyScheduled;
        task.StartDate = activity.StartTime;
        task.EndDate = activity.EndTime;
        task.Description = activity.MfgOrderData.GetDescription() ?? string.Empty;
        task.Status = activity.OperationStatusName ?? string.Empty;
        task.Progress = ToDisplayProgress(ResolveProgress(activity));
        task.ProgressColor = ProgressDisplay?.Color;
        // ProcessTime is divided by 60 and floored at zero. For example, 90 gives 1.5 effort
        // hours.
        task.EffortHours = Math.Max(0.0, (double)activity.ProcessTime / 60.0);
        task.BarColor = GanttTaskColorConvert.HexToColor(activity.ColorCode);
        // A zero ProcessTime makes the task a milestone. Milestones never get segment windows.
        task.IsMilestone = activity.ProcessTime == 0m;

        var segments = BuildSegmentWindows(activity, task.IsMilestone);
        task.BarStyleOverride = ResolveBarStyleOverride(activity, segments != null);
        task.CaptionOverride = ResolveCaptionOverride(activity);
        task.SplitGroupKey = activity.SplitGroupKey;
        task.CampaignId = activity.CampaignId;

        // Runs last because it may overwrite the start and end dates set above.
        ApplyEnvelope(task, segments, activity.Cut);
    }

    private static void ApplyEnvelope(GanttTask task, TaskSegmentWindows? segments, bool cut)
    {
        // Cleared first so that reprojecting a task drops segment windows from an earlier
        // projection.
        task.SegmentWindows = null;
        if (segments == null)
            return;

        // Cut activities are drawn as one bar spanning the envelope, without separate segment
        // windows.
        if (cut)
        {
            task.StartDate = segments.EnvelopeStart;
            task.EndDate = segments.EnvelopeEnd;
            return;
        }

        task.ApplySegmentWindows(segments);
    }

    /// <summary>
    /// Leading and trailing segment offsets for positioning overlays that must be attached
    /// to the visible bar (main + adjust), excluding prepare/teardown gray segments.
    /// </summary>
    public (TimeSpan Leading, TimeSpan Trailing) GetEnvelopeOffsets(Activity activity)
    {
        if (activity == null) throw new ArgumentNullException(nameof(activity));

        var segments = BuildSegmentWindows(activity, activity.ProcessTime == 0m);
        if (segments == null)
            return (TimeSpan.Zero, TimeSpan.Zero);

        return (
            segments.Main.Start - segments.EnvelopeStart,
            segments.EnvelopeEnd - segments.Main.End);
    }

    /// <summary>
    /// Returns null for milestones, when both prepare and teardown segments are hidden, or when
    /// neither window has positive length.
    /// </summary>
    private TaskSegmentWindows? BuildSegmentWindows(Activity activity, bool isMilestone)
    {
        if (isMilestone)
            return null;

        var hasPrepare = PrepareSegmentVisible;
        var hasTeardown = TeardownSegmentVisible;
        if (!hasPrepare && !hasTeardown)
            return null;

        // The prepare window ends at the earlier of PrepareEndTime and StartTime. For example,
        // with prepare 8:00–9:00 and start 9:30, the window is 8:00–9:00. If PrepareEndTime were
        // 10:00, the window would be 8:00–9:30. Teardown mirrors this with the later of
        // TeardownStartTime and EndTime.
        var adjustStart = activity.PrepareEndTime < activity.StartTime
            ? activity.PrepareEndTime
            : activity.StartTime;
        var adjustEnd = activity.TeardownStartTime > activity.EndTime
            ? activity.TeardownStartTime
            : activity.EndTime;

        var prepare = hasPrepare
            ? BuildWindow(activity.PrepareStartTime, adjustStart)
            : null;
        var teardown = hasTeardown
            ? BuildWindow(adjustEnd, activity.TeardownEndTime)
            : null;

        if (prepare == null && teardown == null)
            return null;

        return new TaskSegmentWindows(
            prepare,
            new TaskTimeWindow(activity.StartTime, activity.EndTime),
            teardown);
    }

    /// <summary>
    /// An unset (default) start or a non-positive length yields no window.
    /// </summary>
    private static TaskTimeWindow? BuildWindow(DateTime start, DateTime end)
    {
        if (start == default || end <= start)
            return null;

        return new TaskTimeWindow(start, end);
    }

    private TaskBarStyle? ResolveBarStyleOverride(Activity activity, bool hasSegments)
    {
        var fixedVisible = ResolveBar(activity);
        // No override is needed when the bar is not fixed, not cut and has no segments, so the
        // base style applies.
        if (!fixedVisible && !activity.Cut && !hasSegments)
            return null;

        // Works on a Clone so that edits do not change the shared BaseBarStyle.
        var style = BaseBarStyle?.Clone() ?? new TaskBarStyle();
        if (hasSegments)
            style.BorderWidth = 0f;

        if (fixedVisible)
        {
            style.FillPattern = FixedDisplay?.FillPattern ?? FillPatternType.ForwardDiagonal;
            if (FixedDisplay != null)
                style.PatternForegroundColor = FixedDisplay.PatternColor;
        }

        // Applied after the segment rule, so a cut activity keeps its dashed grey border even when
        // it has segments.
        if (activity.Cut)
        {
            style.BorderWidth = CutBorderWidth;
            style.BorderColor = CutBorderColor;
            style.BorderDashStyle = BorderDashStyle.Dash;
        }

        return style;
    }

    private TaskCaptionSettings? ResolveCaptionOverride(Activity activity)
    {
        var settings = CaptionDisplay;
        // Without base caption settings there is no override.
        if (settings?.BaseSettings == null)
            return null;

        var color = ResolveCaptionColor(activity, settings);
        // ColorToHex writes only RGB, so any alpha in the resolved colour is dropped here.
        var colorHex = "#" + GanttTaskColorConvert.ColorToHex(color);
        // Captions are italic only when the setting is on and the activity is not approved.
        var italic = settings.ItalicByApprovalStatus && !activity.IsApprovalStatus;

        var captionSettings = settings.BaseSettings.Clone();
        foreach (var item in captionSettings.Items)
        {
            item.ColorHex = colorHex;
            item.IsItalic = italic;
        }

        return captionSettings;
    }

    private static SKColor ResolveCaptionColor(
        Activity activity,
        CaptionDisplaySettings settings)
    {
        // A custom evaluator, if set, replaces the description/note key. A key missing from
        // ColorByKey falls back to DefaultColor.
        var key = settings.ColorRuleEvaluator != null
            ? settings.ColorRuleEvaluator.Resolve(activity)
            : ActivityBarColorMapper.GetFontColorKey(activity.GetDescription(), activity.PlannerNote);
        if (settings.ColorByKey.TryGetValue(key, out var color))
            return color;

        return settings.DefaultColor;
    }

    /// <summary>
    /// Uses the first non-blank value among DisplayLabel and OperationName, then ItemName, then an
    /// empty string.
    /// </summary>
    private static string ResolveName(Activity activity)
    {
        if (!string.IsNullOrWhiteSpace(activity.DisplayLabel))
            return activity.DisplayLabel;
        if (!string.IsNullOrWhiteSpace(activity.OperationName))
            return activity.OperationName;
        return activity.ItemName ?? string.Empty;
    }

    /// <summary>
    /// With no settings, the order's own progress is used. Hidden progress gives 0. Otherwise the
    /// named field is parsed, and an unparsable value gives 0.
    /// </summary>
    private decimal ResolveProgress(Activity activity)
    {
        var progressDisplay = ProgressDisplay;
        if (progressDisplay == null)
            return activity.MfgOrderData.GetProgress();

        if (!progressDisplay.Visible)
            return 0m;

        var value = FieldUtil.GetPropValue(activity, progressDisplay.FieldName)?.ToString();
        return decimal.TryParse(value, out var progress) ? progress : 0m;
    }

    /// <summary>
    /// A fixed activity is hatched unless FixedDisplay exists and is explicitly not visible.
    /// </summary>
    private bool ResolveBar(Activity activity)
        => activity.GetIsFixed() && FixedDisplay?.Visible != false;

    /// <summary>
    /// Clamps to the 0–100 range. For example, 120 shows as 100 and -5 as 0.
    /// </summary>
    private static double ToDisplayProgress(decimal progress)
    {
        var value = (double)progress;
        if (value < 0)
            return 0;
        if (value > 100)
            return 100;
        return value;
    }
}
