using System;
using NETRONIC.XGantt;

namespace SyncPlanLite.view.eventArgs
{
    /// <summary>
    /// A node of the main chart is being moved or resized (GanttControl.OnNodeModifying). A handler
    /// rejects the change through ReturnStatus, which goes back to the chart.
    /// </summary>
    public class NodeModifyingEventArgs : EventArgs
    {
        public VcReturnStatus ReturnStatus { get; set; }
        public VcModificationTypes ModificationType { get; }
        public VcNode Node { get; }
        public VcNode OldNode { get; }
        public bool PressCtrlKey { get; }

        public NodeModifyingEventArgs(VcReturnStatus returnStatus, VcModificationTypes modificationType, VcNode node, VcNode oldNode, bool pressCtrlKey)
        {
            ReturnStatus = returnStatus;
            ModificationType = modificationType;
            Node = node;
            OldNode = oldNode;
            PressCtrlKey = pressCtrlKey;
        }
    }
}
