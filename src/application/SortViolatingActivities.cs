using SyncPlanLite.entity;

namespace SyncPlanLite.application
{
    /// <summary>
    /// Baseline과 DueDate를 고려하지 않고 자원의 활동들의 우선순위대로 줄인다
    /// </summary>
    public sealed record SortViolatingActivities() : IUndoableRequest;
}
