// Stand-in for the SyncGantt chart library (no registry serves it): SyncGantt.Models, the chart's
// data. Tasks with their time windows, resource allocations and dependency links, the resource
// rows, parked (unassigned) tasks, the drag preview request/answer and the zoom levels. Written
// from the program's callers (view/control/gantt/sync); the objects hold what the mappers put in.
using SkiaSharp;

namespace SyncGantt.Models;

/// <summary>Time-axis unit of the chart, from coarse to fine.</summary>
public enum ZoomLevel
{
    Quarter,
    Months,
    Weeks,
    Days,
    Hours,
    Minutes15,
    Minutes5,
    Minute,
    Seconds,
    /// <summary>Same level as <see cref="Days"/>; the view names it so.</summary>
    Day = Days,
}

public enum SchedulingMode
{
    ManuallyScheduled,
}

/// <summary>A bar of the chart. Its row is the first resource of its allocations.</summary>
public class GanttTask
{
    private List<int> _assignedResourceIds;

    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public SchedulingMode Mode { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public TimeSpan WorkingDuration { get; set; }
    /// <summary>Percent, 0 to 100, drawn over the bar in <see cref="ProgressColor"/>.</summary>
    public double Progress { get; set; }
    public SKColor? ProgressColor { get; set; }
    public double EffortHours { get; set; }
    public SKColor? BarColor { get; set; }
    public bool IsMilestone { get; set; }
    /// <summary>Replaces the chart's bar style for this task when set.</summary>
    public TaskBarStyle BarStyleOverride { get; set; }
    /// <summary>Replaces the chart's caption settings for this task when set.</summary>
    public TaskCaptionSettings CaptionOverride { get; set; }
    public string SplitGroupKey { get; set; }
    public string CampaignId { get; set; }
    /// <summary>Prepare, main and teardown parts of the bar; null for a plain bar.</summary>
    public TaskSegmentWindows SegmentWindows { get; set; }
    public TimeSpan? PrepareDuration => SegmentWindows?.Prepare?.Duration;
    public TimeSpan? TeardownDuration => SegmentWindows?.Teardown?.Duration;
    public List<ResourceAllocation> ResourceAllocations { get; } = new List<ResourceAllocation>();
    /// <summary>Links in which this task is the successor.</summary>
    public List<TaskDependency> DependencyLinks { get; } = new List<TaskDependency>();

    /// <summary>Resource ids of <see cref="ResourceAllocations"/>, cached until
    /// <see cref="InvalidateResourceCache"/>.</summary>
    public IReadOnlyList<int> AssignedResourceIds
        => _assignedResourceIds ??= ResourceAllocations.Select(a => a.ResourceId).Distinct().ToList();

    public void InvalidateResourceCache() => _assignedResourceIds = null;

    /// <summary>Takes the windows and spans the bar over their envelope.</summary>
    public void ApplySegmentWindows(TaskSegmentWindows windows)
    {
        SegmentWindows = windows;
        if (windows == null)
        {
            return;
        }
        StartDate = windows.EnvelopeStart;
        EndDate = windows.EnvelopeEnd;
    }

    /// <summary>Moves or stretches the bar to a new window, keeping the prepare and teardown
    /// lengths.</summary>
    internal void SetWindow(DateTime start, DateTime end)
    {
        var windows = SegmentWindows;
        if (windows != null)
        {
            var prepare = windows.Prepare?.Duration ?? TimeSpan.Zero;
            var teardown = windows.Teardown?.Duration ?? TimeSpan.Zero;
            var mainStart = start + prepare;
            var mainEnd = end - teardown < mainStart ? mainStart : end - teardown;
            SegmentWindows = new TaskSegmentWindows(
                windows.Prepare == null ? null : new TaskTimeWindow(start, mainStart),
                new TaskTimeWindow(mainStart, mainEnd),
                windows.Teardown == null ? null : new TaskTimeWindow(mainEnd, mainEnd + teardown));
        }
        StartDate = start;
        EndDate = end;
    }
}

public class ResourceAllocation
{
    public int ResourceId { get; set; }
    public int TaskId { get; set; }
    public double EstimatedHours { get; set; }
}

/// <summary>A row of the chart and of its resource grid.</summary>
public class Resource
{
    private readonly Dictionary<string, object> _extras = new Dictionary<string, object>(StringComparer.Ordinal);

    public int Id { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string DivisionCode { get; set; } = string.Empty;
    public string DivisionName { get; set; } = string.Empty;
    public string Department { get; set; } = string.Empty;
    /// <summary>Working hours per day the resource histogram measures load against.</summary>
    public double Capacity { get; set; }
    public int Quantity { get; set; }
    public int DisplayOrder { get; set; }
    public bool IsActive { get; set; } = true;
    public string CalendarId { get; set; }

    /// <summary>A value for a grid column that names it by <see cref="ResourceGridColumn.ExtraKey"/>.</summary>
    public void SetExtra(string key, object value) => _extras[key] = value;

    public object GetExtra(string key) => _extras.TryGetValue(key, out var value) ? value : null;
}

public enum DependencyType
{
    FinishStart,
    StartStart,
    FinishFinish,
    StartFinish,
}

/// <summary>How the lag of a link binds; the program uses none.</summary>
public enum DependencyLagConstraint
{
    None,
}

public class TaskDependency
{
    public int PredecessorId { get; set; }
    public int SuccessorId { get; set; }
    public DependencyType Type { get; set; }
    public double LagHours { get; set; }
    public DependencyLagConstraint LagConstraint { get; set; }
    public bool IsViolated { get; set; }
}

public class DependencyViolationState
{
    public int PredecessorId { get; set; }
    public int SuccessorId { get; set; }
    public bool IsViolated { get; set; }
}

public class TaskTimeWindow
{
    public TaskTimeWindow(DateTime start, DateTime end)
    {
        Start = start;
        End = end;
    }

    public DateTime Start { get; }
    public DateTime End { get; }
    public TimeSpan Duration => End - Start;
}

/// <summary>The parts of a bar: an optional prepare window, the main window and an optional
/// teardown window.</summary>
public class TaskSegmentWindows
{
    public TaskSegmentWindows(TaskTimeWindow prepare, TaskTimeWindow main, TaskTimeWindow teardown)
    {
        Prepare = prepare;
        Main = main ?? throw new ArgumentNullException(nameof(main));
        Teardown = teardown;
    }

    public TaskTimeWindow Prepare { get; }
    public TaskTimeWindow Main { get; }
    public TaskTimeWindow Teardown { get; }
    public DateTime EnvelopeStart => Prepare?.Start ?? Main.Start;
    public DateTime EnvelopeEnd => Teardown?.End ?? Main.End;
}

/// <summary>Asked while a bar is dragged: where would the task go?</summary>
public sealed class DragPreviewRequest
{
    public DragPreviewRequest(int taskId, DateTime proposedStart, DateTime proposedEnd, int? targetResourceId)
    {
        TaskId = taskId;
        ProposedStart = proposedStart;
        ProposedEnd = proposedEnd;
        TargetResourceId = targetResourceId;
    }

    public int TaskId { get; }
    public DateTime ProposedStart { get; }
    public DateTime ProposedEnd { get; }
    /// <summary>The resource row under the pointer; null when the pointer is over none.</summary>
    public int? TargetResourceId { get; }
}

/// <summary>The bar window the code resolves for a drag; the chart shows and drops it there.</summary>
public readonly struct DragPreviewResult
{
    public DragPreviewResult(DateTime start, DateTime end)
    {
        Start = start;
        End = end;
    }

    public DateTime Start { get; }
    public DateTime End { get; }
}

/// <summary>A task held in the unassigned strip instead of on a resource row.</summary>
public class ParkedTask
{
    public GanttTask Task { get; set; }
}
