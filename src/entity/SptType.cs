namespace SyncPlanLite.entity
{
    /// <summary>
    /// Order follows the life of an activity: prepare, process, teardown.
    /// </summary>
    public enum SptType
    {
        /*M_ACTIVITY를 대체함*/
        Prepare, //Pre-activity for SETUP
        Process,
        Teardown //Post-activity for BREAKDOWN
    }
}
