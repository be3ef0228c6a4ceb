/*
 * Applies edits to activities inside a GanttModel. It can split one activity into two, tag both
 * halves with a shared group key, and change an activity's resource count along with its
 * replication activities.
 */
using SyncPlanLite.entity;
using SyncPlanLite.viewmodel;

namespace SyncPlanLite.application
{
    /// <summary>
    /// 작업 편집 규칙.
    /// </summary>
    public static class ActivityEditRules
    {
        /// <summary>
        /// Splits the given quantity off into a new activity that gets the next free id. The
        /// last-operation flag moves to the new piece, so only the trailing part keeps it. The
        /// original is recalculated before its TeardownEndTime is read, because that value becomes
        /// the new piece's start.
        /// </summary>
        public static Activity DivideActivity(GanttModel model, Activity activity, decimal quantity)
        {
            var newMaxId = model.GetMaxActivityId() + 1;
            var divisionActivity = activity.DivisionActivity(newMaxId, quantity);
            if (activity.LastOp)
            {
                activity.LastOp = false;
                divisionActivity.LastOp = true;
            }

            model.RecalcDuration(activity, false, false);
            divisionActivity.SetNewMoCode();
            divisionActivity.MfgOrderData.SetMoCode(divisionActivity.MoCode);
            divisionActivity.UpdateStartTimeWithoutBreak(activity.TeardownEndTime);
            model.Activities.Add(divisionActivity);

            return divisionActivity;
        }

        /// <summary>
        /// 분할로 갈린 두 작업에 같은 묶음 키를 적는다.
        /// </summary>
        public static string AssignSplitGroupKey(Activity origin, Activity created)
        {
            // For example, a created activity with Id 42 gives both activities the key "S42".
            var key = $"S{created.Id}";
            origin.SplitGroupKey = key;
            created.SplitGroupKey = key;
            return key;
        }

        /// <summary>
        /// When replication is on and the count changes, the loop walks indices 0 through max(old,
        /// new) - 2. Growing from 2 to 4 adds replications from the existing count up to index 2.
        /// Shrinking from 4 to 2 removes indices 1 and 2 and keeps index 0, so new count minus one
        /// replications remain. Every replication the loop visits first receives the new count.
        /// </summary>
        public static void UpdateResourceCount(
            GanttModel model, bool useReplicationActivity, Activity activity, Activity editActivity,
            Action<long>? replicationRemoved = null)
        {
            var activityResourceCount = activity.ResourceCnt;
            var editResourceCount = editActivity.ResourceCnt;

            if (useReplicationActivity && activityResourceCount != editResourceCount)
            {
                var newMaxId = model.GetMaxActivityId();
                var count = activity.ReplicationActivities.Count;
                var loopCount = Math.Max(activityResourceCount, editResourceCount);

                Activity? replicationActivity;
                var removeIds = new List<long>();
                decimal i;
                for (i = 0; i < loopCount - 1; i++)
                {
                    if (activityResourceCount < editResourceCount && count <= i)
                    {
                        replicationActivity = model.AddNewReplicationActivity(activity, ++newMaxId);
                        replicationActivity.Added = true;
                    }

                    // Indexing here expects ReplicationActivities to hold at least i+1 ids.
                    var id = activity.ReplicationActivities.ElementAt((int)i);
                    replicationActivity = model.GetActivityById(id);
                    if (replicationActivity != null)
                    {
                        replicationActivity.SetResourceCnt(editResourceCount);
                        replicationActivity.Updated = true;
                    }

                    if (activityResourceCount > editResourceCount && editResourceCount - 1 <= i && replicationActivity != null)
                    {
                        model.Activities.Remove(replicationActivity);

                        removeIds.Add(id);
                        replicationRemoved?.Invoke(id);
                    }
                }

                // Ids are dropped only after the loop, because the loop reads the list by index.
                activity.ReplicationActivities = activity.ReplicationActivities.Except(removeIds).ToList();
            }

            activity.SetResourceCnt(editResourceCount);
        }
    }
}
