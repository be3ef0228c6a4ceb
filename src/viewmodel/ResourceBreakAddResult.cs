/*
 * Immutable result of adding a resource break: the outcome status plus start and end times, with
 * Applied true only for the Added or Merged status.
 */
using System;

namespace SyncPlanLite.viewmodel
{
    public class ResourceBreakAddResult
    {
        public ResourceBreakAddStatus Status { get; }
        public DateTime StartTime { get; }
        public DateTime EndTime { get; }
        public bool Applied => Status == ResourceBreakAddStatus.Added ||
                               Status == ResourceBreakAddStatus.Merged;

        public ResourceBreakAddResult(ResourceBreakAddStatus status,
                                      DateTime startTime,
                                      DateTime endTime)
        {
            Status = status;
            StartTime = startTime;
            EndTime = endTime;
        }
    }
}
