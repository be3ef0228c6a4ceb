using System;

namespace SyncPlanLite.view.eventArgs
{
    /// <summary>
    /// Paste from the context menu: the node or row right-clicked and the date under the click, where
    /// the copied activities go.
    /// </summary>
    public class PasteMenuEventArgs : ContextMenuEventArgs
    {
        public DateTime StartTime { get; }

        public PasteMenuEventArgs(string nodeId, string groupName, DateTime startTime) : base(nodeId, groupName)
        {
            StartTime = startTime;
        }
    }
}
