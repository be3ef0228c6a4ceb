/*
 * Chart data for one sub-resource, tagging the inherited StartTime and Quantity with its code.
 */
using System;

namespace SyncPlanLite.entity;

public class SubResourceUsageData : ChartData
{
    public string SubResourceCode { get; set; } = string.Empty;

    public SubResourceUsageData() { }

    public SubResourceUsageData(string subResourceCode, DateTime startTime, decimal quantity)
    {
        SubResourceCode = subResourceCode;
        StartTime = startTime;
        Quantity = quantity;
    }
}
