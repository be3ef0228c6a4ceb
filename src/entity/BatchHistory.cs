namespace SyncPlanLite.entity
{
    /// <summary>
    /// バッチ履歴。
    /// </summary>
    public class BatchHistory
    {
        /// <summary>
        /// Only status 1 counts as in progress. Every other value, including the default 0, reads
        /// as not in progress.
        /// </summary>
        private const int StatusInProgress = 1;

        /// <summary>
        /// ステータス。
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 進行中判定。
        /// </summary>
        public bool IsInProgress => Status == StatusInProgress;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public BatchHistory()
        {
        }
    }
}
