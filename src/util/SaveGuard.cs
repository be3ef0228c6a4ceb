namespace SyncPlanLite.util
{
    /// <summary>
    /// Guards the saves of an editor: whether it holds unsaved edits, whether a save is running,
    /// and a least time between the end of one save and the start of the next.
    /// </summary>
    public sealed class SaveGuard
    {
        private readonly TimeSpan _interval;
        private bool _saving;
        private DateTime _lastSaveEnd = DateTime.MinValue;

        public SaveGuard(TimeSpan interval)
        {
            _interval = interval;
        }

        /// <summary>Edits were made since the last successful save or reset.</summary>
        public bool IsDirty { get; private set; }

        public void MarkDirty() => IsDirty = true;

        /// <summary>Forgets the edits (a new fill of the editor, or edits that are dropped).</summary>
        public void Reset() => IsDirty = false;

        /// <summary>
        /// Starts a save unless one is running or the last one ended less than the interval ago.
        /// </summary>
        public bool TryBeginSave()
        {
            if (_saving || DateTime.UtcNow - _lastSaveEnd < _interval)
            {
                return false;
            }
            _saving = true;
            return true;
        }

        /// <summary>Ends the running save; a successful one leaves no edits pending.</summary>
        public void EndSave(bool saved)
        {
            _saving = false;
            _lastSaveEnd = DateTime.UtcNow;
            if (saved)
            {
                IsDirty = false;
            }
        }
    }
}
