using SyncPlanLite.entity;

namespace SyncPlanLite.application
{
    /// <summary>
    /// 사용자 수동으로 겹침 해결
    /// </summary>
    public sealed record MergeActivities() : IUndoableRequest;
}
