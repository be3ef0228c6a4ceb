/*
 * Immutable value holding the six timestamps of one activity: its prepare window, its main run
 * window and its teardown window. The constructor stores them as given and checks neither that
 * each start precedes its end nor that the windows follow one another.
 */
using System;

namespace SyncPlanLite.entity
{
    public readonly struct ActivityTimeSlot
    {
        public DateTime PrepareStartTime { get; }
        public DateTime PrepareEndTime { get; }
        public DateTime StartTime { get; }
        public DateTime EndTime { get; }
        public DateTime TeardownStartTime { get; }
        public DateTime TeardownEndTime { get; }

        public ActivityTimeSlot(DateTime prepareStartTime, DateTime prepareEndTime
            , DateTime startTime, DateTime endTime, DateTime teardownStartTime, DateTime teardownEndTime)
        {
            PrepareStartTime = prepareStartTime;
            PrepareEndTime = prepareEndTime;
            StartTime = startTime;
            EndTime = endTime;
            TeardownStartTime = teardownStartTime;
            TeardownEndTime = teardownEndTime;
        }
    }
}
