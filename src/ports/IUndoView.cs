/*
 * Receives undo notifications for removed or restored activities, precedences and resources, and
 * an EndRestore call that carries restore flags and the restored activities.
 */
using System.Collections.Generic;
using SyncPlanLite.entity;

namespace SyncPlanLite.ports
{
    public interface IUndoView
    {
        void ActivityRemoved(Activity activity);
        void ActivityRestored(Activity activity);
        void RemovePrecedence(Precedence precedence);
        void PrecedenceRestored(Precedence precedence);
        void ResourceRestored(Resource resource);
        void EndRestore(bool activityRestored, bool unassignedCrossed, IEnumerable<Activity> restoredActivities);
    }
}
