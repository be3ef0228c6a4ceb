/*
 * Names each kind of database load, from resources and tasks through items, demand and Gantt color
 * sets to product versions.
 */
namespace SyncPlanLite.util
{
    public enum DatabaseLoadType
    {
        /// <summary>
        /// Default is first, so it has the value 0 and is what an unset field of this type holds.
        /// </summary>
        Default,
        Resource,
        ResourceBreak,
        OperationTask,
        OperationSchedule,
        Bor,
        MfgOrder,
        Item,
        Demand,
        Boh,
        CodeMaster,
        ActivityColor,
        Bom,
        InventoryTrend,
        TaskRelation,
        Holiday,
        SetupTime,
        ItemSetupType,
        HumanResource,
        HumanResourceCapacity,
        BomCoproduct,
        DailyWorktime,
        PlanGuide,
        Customer,
        DemandItemPegging,
        GanttDemandColorSet,
        GanttItemColorSet,
        GanttItemGroup,
        GanttTaskColorSet,
        Inventory,
        Operation,
        ProductVersion
    }
}
