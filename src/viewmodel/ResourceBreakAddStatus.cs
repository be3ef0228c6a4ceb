namespace SyncPlanLite.viewmodel
{
    /// <summary>
    /// Outcome when adding a break to a resource's breaks; only Contained leaves the schedule
    /// unchanged.
    /// </summary>
    public enum ResourceBreakAddStatus
    {
        /// <summary>
        /// 브레이크 일정에 없으므로 추가한다.
        /// </summary>
        Added,

        /// <summary>
        /// 브레이크의 시작이 같거나 포함되어 있으므로 병합한다.
        /// </summary>
        Merged,

        /// <summary>
        /// 브레이크의 시작이 다르고 겹쳐지지 않으므로 추가한다.
        /// </summary>
        Duplicated,

        /// <summary>
        /// 브레이크 일정에 완전히 포함되어 있으므로 무시된다.
        /// </summary>
        Contained
    }
}
