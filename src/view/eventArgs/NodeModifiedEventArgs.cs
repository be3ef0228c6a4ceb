using System;
using NETRONIC.XGantt;

namespace SyncPlanLite.view.eventArgs
{
    /// <summary>
    /// A node of the main chart was moved or resized (GanttControl.OnNodeModified), with the keys held
    /// and whether a start time was chosen for it while modifying.
    /// </summary>
    public class NodeModifiedEventArgs : EventArgs
    {
        public bool IsLast { get; }
        public VcNode Node { get; }
        public bool IsEditStartTime { get; }
        public bool PressCtrlKey { get; }
        public bool PressShiftKey { get; }

        public NodeModifiedEventArgs(bool isLast, VcNode node, bool isEditStartTime, bool pressCtrlKey, bool pressShiftKey)
        {
            IsLast = isLast;
            Node = node;
            IsEditStartTime = isEditStartTime;
            PressCtrlKey = pressCtrlKey;
            PressShiftKey = pressShiftKey;
        }
    }
}
