/*
 * Collects the human, sub-resource and inventory item codes an activity relates to, for use as
 * extra filter criteria. Each list is cleaned of empty codes and duplicates by the shared
 * ToCodeList helper.
 */
using SyncPlanLite.entity;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

public static class ActivityAuxFilterResolver
{
    public static AuxFilterCodes Resolve(
        Activity activity,
        IReadOnlyDictionary<KeyValuePair<string, string>, List<HumanResource>> humanResources)
    {
        if (activity == null) throw new ArgumentNullException(nameof(activity));

        // Only BOH rows on the activity's own resource count. Each contributes a (division, skill)
        // pair that is matched against the dictionary's key pairs.
        var humanGroupKeys = activity.Bohs
            .Where(b => b.ResourceCode == activity.ResourceCode)
            .Select(b => (b.DivisionCode, b.SkillCode))
            .ToHashSet();

        // A null dictionary yields no human codes. Groups with a null list are skipped before
        // ResolveCode is called.
        var humanCodes = humanResources is null
            ? []
            : ToCodeList(
                humanResources
                    .Where(g => humanGroupKeys.Contains((g.Key.Key, g.Key.Value)) && g.Value is not null)
                    .Select(g => HumanResourceToUsageMapper.ResolveCode(g.Value)));

        var subResourceCodes = ToCodeList([
            activity.GetSubResourceCode(),
            activity.GetSubResource2Code(),
        ]);

        var inventoryItemCodes = ToCodeList(
            activity.Boms.Select(b => b.ItemCode)
                .Concat(activity.BomCoproducts.Select(c => c.ItemCode)));

        return new AuxFilterCodes
        {
            HumanCodes = humanCodes,
            SubResourceCodes = subResourceCodes,
            InventoryItemCodes = inventoryItemCodes,
        };
    }

    /// <summary>
    /// Removes null and empty codes, then duplicates, so an activity with no data gives empty lists
    /// rather than nulls.
    /// </summary>
    private static List<string> ToCodeList(IEnumerable<string?> codes)
        => codes
            .Where(c => !string.IsNullOrEmpty(c))
            .Select(c => c!)
            .Distinct()
            .ToList();
}
