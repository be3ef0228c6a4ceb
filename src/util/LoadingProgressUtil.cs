using System;
using System.Threading;
using SyncPlanLite.ports;

namespace SyncPlanLite.util
{
    /// <summary>
    /// Turns the finished data sets of a scenario load into LoadingProgress reports. The database
    /// stage takes the first 80 %, each finished set an equal share of it; InitializingData is
    /// reported at 90 % and Complete at 100 %.
    /// </summary>
    public class LoadingProgressUtil
    {
        private const int DatabaseShare = 80;

        private readonly IProgress<LoadingProgress>? _progress;
        private readonly int _databaseLoadCount;
        private int _finished;

        public LoadingProgressUtil(IProgress<LoadingProgress>? progress, int databaseLoadCount)
        {
            _progress = progress;
            _databaseLoadCount = Math.Max(1, databaseLoadCount);
        }

        /// <summary>
        /// One more data set is loaded; for loads that finish one after another.
        /// </summary>
        public void ReportDatabaseProgress(DatabaseLoadType loadType) => ReportDatabaseProgressThreadSafe(loadType);

        /// <summary>
        /// One more data set is loaded; for loads that finish on several threads at once.
        /// </summary>
        public void ReportDatabaseProgressThreadSafe(DatabaseLoadType loadType)
        {
            var finished = Interlocked.Increment(ref _finished);
            Report(LoadingStage.LoadingDatabase, loadType, DatabasePercentage(finished));
        }

        public void ReportStage(LoadingStage stage)
        {
            Report(stage, DatabaseLoadType.Default, stage == LoadingStage.Complete ? 100 : 90);
        }

        private int DatabasePercentage(int finished)
        {
            return Math.Min(DatabaseShare, finished * DatabaseShare / _databaseLoadCount);
        }

        private void Report(LoadingStage stage, DatabaseLoadType loadType, int percentage)
        {
            _progress?.Report(new LoadingProgress(stage, loadType, percentage));
        }

        /// <summary>
        /// The text of a stage (text key = the stage name); in the database stage followed by the
        /// data set just loaded (text key = the load type name).
        /// </summary>
        public static string GetStageMessage(LoadingStage stage, DatabaseLoadType loadType, ITextService textService)
        {
            var text = textService?.Get(stage.ToString()) ?? stage.ToString();
            if (stage != LoadingStage.LoadingDatabase || loadType == DatabaseLoadType.Default)
            {
                return text;
            }
            return $"{text} ({textService?.Get(loadType.ToString()) ?? loadType.ToString()})";
        }
    }
}
