using System;

namespace SyncPlanLite.view.eventArgs
{
    /// <summary>
    /// What a right click on the legacy Gantt chart hit: the node's activity id, or the group (resource
    /// row) name; either may be null (BaseGantt.ResolveContextTarget/ResolveContextGroupTarget).
    /// </summary>
    public class ContextMenuEventArgs : EventArgs
    {
        public string NodeId { get; }
        public string GroupName { get; }

        public ContextMenuEventArgs(string nodeId, string groupName)
        {
            NodeId = nodeId;
            GroupName = groupName;
        }
    }
}
