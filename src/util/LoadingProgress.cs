namespace SyncPlanLite.util
{
    /// <summary>
    /// One progress report of a scenario load: the stage, the data set that just finished (Default
    /// outside the database stage or for sets without their own type) and the percentage done.
    /// </summary>
    public record LoadingProgress(LoadingStage Stage, DatabaseLoadType LoadType, int Percentage);
}
