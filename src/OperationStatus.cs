namespace SyncPlanLite
{
    /// <summary>
    /// None and Wait share 0, so an enum value of 0 prints as either name and cannot tell them
    /// apart.
    /// </summary>
    public enum OperationStatus
    {
        None = 0,
        Wait = 0, // CAPRDM 에서는 Wait = 0 으로 표기 된다.
        Done = 9
    }
}
