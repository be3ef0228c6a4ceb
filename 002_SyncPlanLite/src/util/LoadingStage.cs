/*
 * Names the startup progress steps, from loading the database through to completion.
 */
namespace SyncPlanLite.util
{
    /// <summary>起動時の進捗段階。</summary>
    public enum LoadingStage
    {
        LoadingDatabase,
        InitializingData,
        Complete
    }
}
