using System;

namespace SyncPlanLite.view.control.gantt.sync
{
    /// <summary>
    /// Raised after a Gantt task change has been made on the chart. Old and new times are process
    /// times; NewBarStart is the dropped bar start, preparation included.
    /// </summary>
    public sealed class GanttTaskModifiedEventArgs : EventArgs
    {
        public required string ActivityId { get; init; }
        public required GanttModificationKind Kind { get; init; }
        public DateTime OldStart { get; init; }
        public DateTime OldEnd { get; init; }
        public DateTime NewStart { get; init; }
        public DateTime NewEnd { get; init; }
        public DateTime? NewBarStart { get; init; }

        /// <summary>
        /// The resource code of the row the task ended on, "unassigned" when it has none.
        /// </summary>
        public string NewResourceCode { get; init; }
        public bool PressCtrlKey { get; init; }
        public bool PressShiftKey { get; init; }
    }
}
