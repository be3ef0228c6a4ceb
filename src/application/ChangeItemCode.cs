using SyncPlanLite.entity;

namespace SyncPlanLite.application
{
    /// <summary>
    /// 제품코드 변경 
    /// </summary>
    /// <param name="Activity"></param>
    public sealed record ChangeItemCode(Activity Activity) : IUndoableRequest;
}
