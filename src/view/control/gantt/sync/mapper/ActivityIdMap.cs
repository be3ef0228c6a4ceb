/*
 * Keeps a two-way mapping between long activity ids and int Gantt task ids. Task ids are issued
 * sequentially from 1 and are not reused after Remove. Clear resets both maps and the counter, so
 * ids issued after a Clear start again at 1.
 */
namespace SyncPlanLite.view.control.gantt.sync.mapper;

public sealed class ActivityIdMap
{
    private readonly Dictionary<long, int> _toTaskId = new();
    private readonly Dictionary<int, long> _toActivityId = new();
    private int _nextTaskId = 1;

    /// <summary>
    /// Repeated calls for the same activity return the same task id, so reprojecting an activity
    /// keeps its task identity.
    /// </summary>
    public int GetOrCreateTaskId(long activityId)
    {
        if (_toTaskId.TryGetValue(activityId, out var taskId))
            return taskId;

        taskId = _nextTaskId++;
        _toTaskId[activityId] = taskId;
        _toActivityId[taskId] = activityId;
        return taskId;
    }

    public bool TryGetTaskId(long activityId, out int taskId)
        => _toTaskId.TryGetValue(activityId, out taskId);

    public bool TryGetActivityId(int taskId, out long activityId)
        => _toActivityId.TryGetValue(taskId, out activityId);

    /// <summary>
    /// An unknown activity id is ignored. Both directions are removed together so the two maps stay
    /// consistent.
    /// </summary>
    public void Remove(long activityId)
    {
        if (!_toTaskId.TryGetValue(activityId, out var taskId))
            return;

        _toTaskId.Remove(activityId);
        _toActivityId.Remove(taskId);
    }

    public void Clear()
    {
        _toTaskId.Clear();
        _toActivityId.Clear();
        _nextTaskId = 1;
    }

    public int Count => _toTaskId.Count;
}
