/*
 * Adds a sub-resource code to the inherited chart data. The full constructor also sets the
 * inherited StartTime and Quantity, while the parameterless constructor leaves every value at its
 * default.
 */
namespace SyncPlanLite.entity
{
    /// <summary>
    /// 부자원 사용량 데이터
    /// </summary>
    public class SubResourceUsageData : ChartData
    {
        /// <summary>
        /// 부자원 코드
        /// </summary>
        public string SubResourceCode { get; set; } = string.Empty;

        public SubResourceUsageData()
        {
        }

        public SubResourceUsageData(string subResourceCode, DateTime startTime, decimal quantity)
        {
            SubResourceCode = subResourceCode;
            StartTime = startTime;
            Quantity = quantity;
        }
    }
}
