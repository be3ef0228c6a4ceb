/*
 * Shared string key for the resource grid's no-auto-plan display entry.
 */
using SmartGanttConfiguration;
using SyncPlanLite.entity;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

public static class ResourceGridExtraKeys
{
    public const string NoAutoPlan = "NoAutoPlanDisplay";
}
