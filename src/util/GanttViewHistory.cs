using System;
using System.Collections.Generic;

namespace SyncPlanLite.util
{
    /// <summary>
    /// A place on the Gantt chart: the left date and the top row, by resource code (the chart of
    /// the view models) or by vertical scroll position (the legacy chart).
    /// </summary>
    public sealed record GanttViewPosition(DateTime LeftDate, string TopResourceCode)
    {
        public GanttViewPosition(DateTime leftDate, int verticalStart)
            : this(leftDate, (string)null)
        {
            VerticalStart = verticalStart;
        }

        public int VerticalStart { get; init; }
    }

    /// <summary>
    /// Back and forward history of chart positions, as a browser keeps pages: a new capture drops
    /// the forward side, and going one way stores the current position for the other way.
    /// </summary>
    public sealed class GanttViewHistory
    {
        private readonly Stack<GanttViewPosition> _back = new();
        private readonly Stack<GanttViewPosition> _forward = new();

        public int BackCount => _back.Count;
        public int ForwardCount => _forward.Count;

        public void Capture(GanttViewPosition position)
        {
            _back.Push(position);
            _forward.Clear();
        }

        public bool TryGoBack(GanttViewPosition current, out GanttViewPosition target)
            => Take(_back, _forward, current, out target);

        public bool TryGoForward(GanttViewPosition current, out GanttViewPosition target)
            => Take(_forward, _back, current, out target);

        public void Clear()
        {
            _back.Clear();
            _forward.Clear();
        }

        private static bool Take(Stack<GanttViewPosition> from, Stack<GanttViewPosition> to, GanttViewPosition current, out GanttViewPosition target)
        {
            if (from.Count == 0)
            {
                target = null;
                return false;
            }

            target = from.Pop();
            to.Push(current);
            return true;
        }
    }
}
