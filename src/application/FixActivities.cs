using System.Collections.Generic;
using SyncPlanLite.entity;

namespace SyncPlanLite.application
{
    /// <summary>
    /// 잠금 처리
    /// </summary>
    /// <param name="Activities"></param>
    /// <param name="IsFixed"></param>
    public sealed record FixActivities(
        List<Activity> Activities,
        bool IsFixed,
        long? FocusActivityId = null
    ) : IFocusActivityRequest, IUndoableRequest;
}
