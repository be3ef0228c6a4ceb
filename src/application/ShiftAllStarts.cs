using SyncPlanLite.entity;

namespace SyncPlanLite.application
{
    /// <summary>
    /// 조잡한 활동들을 줄인다
    /// </summary>
    public sealed record ShiftAllStarts() : IUndoableRequest;
}
