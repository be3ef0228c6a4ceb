// Stand-in for the SyncGantt chart library (no registry serves it): SyncGantt.Models.Events,
// SyncGantt.Models.Timeline and SyncGantt.Models.Progress: the arguments of the chart's events
// (selection, double-click, modifying/modified, zoom, context menu, keyboard commands), the time
// window and visible-row answers, and the progress bar layout. Written from the program's callers.
using System.ComponentModel;
using SyncGantt.Models;

namespace SyncGantt.Models.Events
{
    public enum TaskModificationKind
    {
        Move,
        ResizeStart,
        ResizeEnd,
        /// <summary>A bar dragged from a row into the unassigned strip.</summary>
        Park,
        /// <summary>A bar dragged from the unassigned strip onto a row.</summary>
        Unpark,
    }

    public class TaskSelectionChangedEventArgs : EventArgs
    {
        public TaskSelectionChangedEventArgs(GanttTask currentTask, IReadOnlyList<GanttTask> selectedTasks)
        {
            CurrentTask = currentTask;
            SelectedTasks = selectedTasks;
        }

        /// <summary>The task clicked or set last; null when nothing is selected.</summary>
        public GanttTask CurrentTask { get; }
        public IReadOnlyList<GanttTask> SelectedTasks { get; }
    }

    public class UnassignedTaskSelectionChangedEventArgs : EventArgs
    {
        public UnassignedTaskSelectionChangedEventArgs(int? taskId) => TaskId = taskId;

        public int? TaskId { get; }
    }

    public class TaskDoubleClickedEventArgs : EventArgs
    {
        public TaskDoubleClickedEventArgs(int taskId) => TaskId = taskId;

        public int TaskId { get; }
    }

    /// <summary>Raised when a drag ends, before the bar takes the proposed place; set Cancel to
    /// leave the bar where it was.</summary>
    public class TaskModifyingEventArgs : CancelEventArgs
    {
        public int TaskId { get; set; }
        public TaskModificationKind Kind { get; set; }
        public DateTime ProposedStart { get; set; }
        public DateTime ProposedEnd { get; set; }
        /// <summary>The row dropped on; null when the drop was over no row (or into the strip).</summary>
        public int? ProposedResourceId { get; set; }
    }

    /// <summary>Raised after a bar took its new place.</summary>
    public class TaskModifiedEventArgs : EventArgs
    {
        public int TaskId { get; set; }
        public TaskModificationKind Kind { get; set; }
        public DateTime OldStart { get; set; }
        public DateTime OldEnd { get; set; }
        public DateTime NewStart { get; set; }
        public DateTime NewEnd { get; set; }
        public IReadOnlyList<int> OldResourceIds { get; set; } = Array.Empty<int>();
        /// <summary>Empty for a parked task.</summary>
        public IReadOnlyList<int> NewResourceIds { get; set; } = Array.Empty<int>();
    }

    public class ZoomChangedEventArgs : EventArgs
    {
        public ZoomChangedEventArgs(ZoomLevel level, int pixelsPerUnit)
        {
            Level = level;
            PixelsPerUnit = pixelsPerUnit;
        }

        public ZoomLevel Level { get; }
        public int PixelsPerUnit { get; }
    }

    public class ZoomFactorChangedEventArgs : EventArgs
    {
        public ZoomFactorChangedEventArgs(int zoomFactor) => ZoomFactor = zoomFactor;

        /// <summary>Percent of the normal row height.</summary>
        public int ZoomFactor { get; }
    }

    public enum ContextMenuTargetKind
    {
        /// <summary>A bar on a row.</summary>
        Node,
        /// <summary>The empty chart area.</summary>
        Diagram,
        /// <summary>A row of the resource grid.</summary>
        Group,
        /// <summary>A bar in the unassigned strip.</summary>
        UnassignedNode,
    }

    public class ContextMenuRequestedEventArgs : EventArgs
    {
        public ContextMenuTargetKind Target { get; set; }
        public int? TaskId { get; set; }
        /// <summary>The resource of the row clicked; null off the rows.</summary>
        public Resource ClickedResource { get; set; }
        /// <summary>The time under the pointer; null off the time axis.</summary>
        public DateTime? ClickedTime { get; set; }
        public Point ScreenLocation { get; set; }
    }

    public enum KeyboardCommandType
    {
        /// <summary>Delete key.</summary>
        Delete,
        /// <summary>F2 key.</summary>
        Edit,
    }

    public class KeyboardCommandEventArgs : EventArgs
    {
        public KeyboardCommandEventArgs(KeyboardCommandType command) => Command = command;

        public KeyboardCommandType Command { get; }
    }
}

namespace SyncGantt.Models.Timeline
{
    public enum TimelineScrollAlignment
    {
        Left,
        Center,
        Right,
    }

    /// <summary>The time window shown on the chart.</summary>
    public readonly struct VisibleDateRange
    {
        public VisibleDateRange(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; }
        public DateTime End { get; }
    }

    /// <summary>The first and last resource rows in view.</summary>
    public readonly struct VisibleResourceRowRange
    {
        public VisibleResourceRowRange(int firstResourceId, int lastResourceId)
        {
            FirstResourceId = firstResourceId;
            LastResourceId = lastResourceId;
        }

        public int FirstResourceId { get; }
        public int LastResourceId { get; }
    }
}

namespace SyncGantt.Models.Progress
{
    /// <summary>Where the progress overlay sits on a bar: a share of the bar height, moved down by
    /// an offset in pixels.</summary>
    public class ProgressBarLayout
    {
        public float HeightRatio { get; set; } = 1f;
        public float VerticalOffset { get; set; }
    }
}
