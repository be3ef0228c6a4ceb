using System.Collections.Generic;

namespace SyncPlanLite.application
{
    /// <summary>
    /// 확장
    /// </summary>
    /// <param name="ActivityIds"></param>
    public sealed record SwitchActivities(List<string> ActivityIds) : IUndoableRequest;
}
