/*
 * Carries the code of a sub-resource; the parameterless constructor leaves it an empty string.
 */
using System;

namespace SyncPlanLite.entity;

[Serializable]
public class SubResourceChartRecalcurationTargetData
{
    public string SubResourceCode { get; set; } = string.Empty;

    public SubResourceChartRecalcurationTargetData(string subResourceCode)
    {
        SubResourceCode = subResourceCode;
    }

    public SubResourceChartRecalcurationTargetData() { }
}
