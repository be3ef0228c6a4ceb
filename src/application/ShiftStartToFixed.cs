using SyncPlanLite.entity;

namespace SyncPlanLite.application
{
    /// <summary>
    /// 잠금화
    /// </summary>
    /// <param name="Activity"></param>
    public sealed record ShiftStartToFixed(Activity Activity) : IUndoableRequest;
}
