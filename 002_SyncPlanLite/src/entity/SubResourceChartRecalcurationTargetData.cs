/*
 * Wraps a single sub-resource code. The code is empty unless it is passed to the constructor, and
 * the parameterless constructor keeps that empty default.
 */
namespace SyncPlanLite.entity
{
    [Serializable]
    public class SubResourceChartRecalcurationTargetData
    {
        public string SubResourceCode { get; set; } = string.Empty;

        public SubResourceChartRecalcurationTargetData(string subResourceCode)
        {
            SubResourceCode = subResourceCode;
        }

        public SubResourceChartRecalcurationTargetData()
        {
        }
    }
}
