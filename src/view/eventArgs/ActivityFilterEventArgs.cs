namespace SyncPlanLite.view.eventArgs
{
    /// <summary>
    /// The activity filter check item of the node menu: the node or row right-clicked and whether the
    /// filter is now on.
    /// </summary>
    public class ActivityFilterEventArgs : ContextMenuEventArgs
    {
        public bool Checked { get; }

        public ActivityFilterEventArgs(string nodeId, string groupName, bool isChecked) : base(nodeId, groupName)
        {
            Checked = isChecked;
        }
    }
}
