/*
 * Collects human resources together with their usage and capacity points, in three lists that
 * start empty.
 */
using SyncGantt.Models;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

public sealed class HumanResourceAdaptResult
{
    public List<HumanResource> Resources { get; } = new();

    public List<HumanResourceUsagePoint> Usages { get; } = new();

    public List<HumanResourceCapacityPoint> Capacities { get; } = new();
}
