namespace SyncPlanLite
{
    /// <summary>
    /// Ordered so that a higher value grants a stronger right; None means no access.
    /// </summary>
    public enum Permission
    {
        None,
        Read,
        Write,
        Execute,

        // The same rights under the names other copies of the callers use (modules/*, SmartGanttForm.cs).
        NONE = None,
        Disable = None,
        READ_WRITE = Write,
        GRANT = Execute,
    }
}
