namespace SyncPlanLite.util
{
    /// <summary>
    /// Steps of a batch run, as stored in OPERATION_STATUS. Complete (9) marks a finished operation,
    /// which the planner loads as a read-only activity.
    /// </summary>
    public enum BatchStep
    {
        Complete = 9,
    }

    /// <summary>
    /// Status of an activity (OPERATION_STATUS). Closed (9) is a finished, read-only activity.
    /// </summary>
    public enum ActivityStatusCode
    {
        Closed = 9,
    }
}
