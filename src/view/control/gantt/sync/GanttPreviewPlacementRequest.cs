using System;

namespace SyncPlanLite.view.control.gantt.sync
{
    /// <summary>
    /// Asks where a dragged bar would land: the activity, its proposed process times, the proposed
    /// bar start (preparation included) and the resource of the row under the pointer.
    /// </summary>
    public sealed class GanttPreviewPlacementRequest
    {
        public string ActivityId { get; init; }
        public DateTime ProposedStart { get; init; }
        public DateTime ProposedEnd { get; init; }
        public DateTime ProposedBarStart { get; init; }
        public string ResourceCode { get; init; }
    }

    /// <summary>
    /// The bar window (preparation to teardown) a placement answers with.
    /// </summary>
    public readonly struct GanttBarWindow
    {
        public GanttBarWindow(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; }
        public DateTime End { get; }
    }
}
