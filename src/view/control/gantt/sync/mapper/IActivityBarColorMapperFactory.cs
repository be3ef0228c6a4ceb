/*
 * Builds an ActivityBarColorMapper from activity column definitions and division color
 * configuration; implementations decide how.
 */
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.user;
using SyncPlanLite.entity;
using SyncPlanLite.view.control.gantt.sync;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

public interface IActivityBarColorMapperFactory
{
    ActivityBarColorMapper Create(DataTableColumn[] activityColumns, DivisionColorConfiguration divisionColors);
}
