/*
 * Holds one activity's preparation, main and teardown times; its bar extent runs from preparation
 * start to teardown end.
 */
using System;

namespace SyncPlanLite.viewmodel
{
    public readonly record struct ActivityPlacement(
        DateTime PrepareStartTime,
        DateTime PrepareEndTime,
        DateTime StartTime,
        DateTime EndTime,
        DateTime TeardownStartTime,
        DateTime TeardownEndTime)
    {
        public DateTime BarStart => PrepareStartTime;
        public DateTime BarEnd => TeardownEndTime;
    }
}
