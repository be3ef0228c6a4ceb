namespace SyncPlanLite.entity
{
    /// <summary>
    /// 화면별 권한 정보
    /// </summary>
    public class ViewPermission
    {
        /// <summary>
        /// 화면명
        /// </summary>
        public string ViewName { get; set; } = string.Empty;

        /// <summary>
        /// 권한 (read/write/exec)
        /// </summary>
        public string Permission { get; set; } = string.Empty;
    }
}
