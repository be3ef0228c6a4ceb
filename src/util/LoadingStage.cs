/*
 * Three loading steps; the default value is LoadingDatabase.
 */
namespace SyncPlanLite.util
{
    public enum LoadingStage
    {
        LoadingDatabase,
        InitializingData,
        Complete
    }
}
