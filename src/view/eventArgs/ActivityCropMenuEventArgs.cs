using System;

namespace SyncPlanLite.view.eventArgs
{
    /// <summary>
    /// "Crop here" on a node: the node or row right-clicked and the date under the click, where the
    /// activity is cut.
    /// </summary>
    public class ActivityCropMenuEventArgs : ContextMenuEventArgs
    {
        public DateTime StartTime { get; }

        public ActivityCropMenuEventArgs(string nodeId, string groupName, DateTime startTime) : base(nodeId, groupName)
        {
            StartTime = startTime;
        }
    }
}
