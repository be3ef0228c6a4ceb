// Stand-in for the SyncGantt chart library (no registry serves it): SyncGantt.Models, the data of
// the auxiliary charts under the Gantt: human resources with usage and capacity points, inventory
// items with their level points, sub-resources with usage points. Plain holders, written from the
// program's mappers (Human/SubResource/PlanGuide usage, InventoryTrendToPointMapper).
namespace SyncGantt.Models;

public class HumanResource
{
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public double Capacity { get; set; }
    public double FixedQuantity { get; set; }
    public bool IsActive { get; set; } = true;
}

/// <summary>From <see cref="Time"/> on, until the next point of the same code, the usage is
/// <see cref="Quantity"/>.</summary>
public class HumanResourceUsagePoint
{
    public string HumanResourceCode { get; set; } = string.Empty;
    public DateTime Time { get; set; }
    public double Quantity { get; set; }
}

public class HumanResourceCapacityPoint
{
    public string HumanResourceCode { get; set; } = string.Empty;
    public DateTime Time { get; set; }
    public double Quantity { get; set; }
}

public enum InventoryItemType
{
    Material = 0,
    Product = 2,
}

public class InventoryItem
{
    public string ItemCode { get; set; } = string.Empty;
    public string ItemName { get; set; } = string.Empty;
    public InventoryItemType ItemType { get; set; }
    public bool IsActive { get; set; } = true;
}

/// <summary>The stock of an item from <see cref="Time"/> until its next point.</summary>
public class InventoryTrendPoint
{
    public string ItemCode { get; set; } = string.Empty;
    public DateTime Time { get; set; }
    public double Quantity { get; set; }
}

public class SubResource
{
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    /// <summary>Drawn as a level line over the usage.</summary>
    public double Capacity { get; set; }
    public bool IsActive { get; set; } = true;
}

public class SubResourceUsagePoint
{
    public string SubResourceCode { get; set; } = string.Empty;
    public DateTime Time { get; set; }
    public double Quantity { get; set; }
}
