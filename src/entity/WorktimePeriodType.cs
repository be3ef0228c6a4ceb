/*
 * Work, break or neither; default(WorktimePeriodType) is Work, not None.
 */
namespace SyncPlanLite.entity
{
    public enum WorktimePeriodType
    {
        Work,
        Break,
        None
    }
}
