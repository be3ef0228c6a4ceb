/*
 * Holds the code lists used as auxiliary filters, each defaulting to empty.
 */
namespace SyncPlanLite.view.control.gantt.sync.mapper;

public sealed class AuxFilterCodes
{
    public List<string> HumanCodes { get; init; } = new();

    public List<string> SubResourceCodes { get; init; } = new();

    public List<string> InventoryItemCodes { get; init; } = new();
}
