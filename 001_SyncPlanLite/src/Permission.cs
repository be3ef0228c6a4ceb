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
    }
}
