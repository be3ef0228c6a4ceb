// File: src/util/DatabaseLoadType.cs

namespace SyncPlanLite.util
{
    /// <summary>
    /// Values are explicit so codes stay fixed when members are added; Default loads everything.
    /// </summary>
    public enum DatabaseLoadType
    {
        Default = 0,                // default load (all data)
        Resource = 1,               // resources
        ResourceBreak = 2,          // Breaks (based on resources)
        OperationTask = 3,          // Operations and Completed Tasks (based on resources)
        OperationSchedule = 4,      // Operations and Schedules based (based on resources and plans)
        Bor = 5,                    // Bors (based on tasks)
        MfgOrder = 6,               // Demands (MFG type)
        Item = 7,                   // Items related to demands
        Demand = 8,                 // Demands (MFG, PURC, DistributionOrder types)
        Boh = 9,                    // Components (CO-type Demands for MO)
        CodeMaster = 10,            // Codes for demands and items
        ActivityColor = 11,         // Activity colors
        Bom = 12,                   // BOMs
        InventoryTrend = 13,        // Inventory trends
        TaskRelation = 14,          // Task dependencies
        Holiday = 15,               // Holidays
        SetupTime = 16,             // Setup times
        ItemSetupType = 17,         // Item setup types
        HumanResource = 18,         // Human resources
        HumanResourceCapacity = 19, // Human resource capacities
        BomCoproduct = 20,          // Bom Coproducts
        DailyWorktime = 21,         // Daily working hours
        PlanGuide = 22,
        Customer = 23,
        DemandItemPegging = 24,     // Demand-item pegging
        GanttDemandColorSet = 25,
        GanttItemColorSet = 26,
        GanttItemGroup = 27,
        GanttTaskColorSet = 28,
        Inventory = 29,             // Inventory
        Operation = 30,             // Operation
        ProductVersion = 31,        // Product Version
    }
}
