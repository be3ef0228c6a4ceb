using SyncPlanLite.entity;

namespace SyncPlanLite.application
{
    /// <summary>
    /// 활동 속성 변경
    /// </summary>
    public sealed record EditActivityProperty(Activity Activity, bool IsRefresh) : IUndoableRequest;
}
