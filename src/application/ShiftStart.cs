using SyncPlanLite.entity;

namespace SyncPlanLite.application
{
    /// <summary>
    /// 잠금 해제
    /// </summary>
    /// <param name="Activity"></param>
    public sealed record ShiftStart(Activity Activity) : IUndoableRequest;
}
