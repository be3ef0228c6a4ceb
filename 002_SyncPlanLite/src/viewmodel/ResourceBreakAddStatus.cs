/*
 * Reports the outcome of adding a resource break: added, merged, duplicated or already contained.
 */
namespace SyncPlanLite.viewmodel
{
    public enum ResourceBreakAddStatus
    {
        /// <summary>追加された</summary>
        Added,
        /// <summary>結合された</summary>
        Merged,
        /// <summary>重複してた</summary>
        Duplicated,
        /// <summary>包含してた</summary>
        Contained
    }
}
