using System.Collections.Generic;
using SyncPlanLite.entity;

namespace SyncPlanLite.application
{
    /// <summary>
    /// 계획안 승인
    /// </summary>
    /// <param name="Activities"></param>
    public sealed record ChangeApprovalStatus(List<Activity> Activities) : IUndoableRequest;
}
