using System.Collections.Generic;
using SyncPlanLite.entity;

namespace SyncPlanLite.application
{
    /// <summary>
    /// 수량만큼 타임오프 
    /// </summary>
    /// <param name="Activities"></param>
    public sealed record MoveQuantity(List<Activity> Activities) : IUndoableRequest;
}
