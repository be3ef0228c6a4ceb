/*
 * Turns per-group human resource lists into a display result of resources, usage points and
 * capacity points. Each dictionary key, a pair of codes, becomes one resource named "key/value".
 * Its code comes from the first non-null entry's GetKey. Usage points come from that group's
 * entries, and capacity points come from the same key in the optional capacity dictionary. Every
 * point carries the resource code, which ties it to its resource.
 */
using SyncGantt.Models;
using SyncPlanLite.entity;
using HumanResource = SyncPlanLite.entity.HumanResource;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

/// <summary>人員リソースを資源使用状況として表示モデルへ変換します。</summary>
public sealed class HumanResourceToUsageMapper
{
    /// <summary>
    /// <paramref name="usageByGroup"/> から資源モデルと使用状況を構築します。
    /// </summary>
    /// <param name="usageByGroup">課/係単位の使用状況リスト（<c>ActivityData.HumanResourceByKey</c> 相当）。</param>
    /// <param name="capacityByGroup">課/係単位の能力リスト（<c>ActivityData.HumanCapacityByKey</c> 相当）。<c>null</c> 可。</param>
    /// <returns>変換済みの表示モデル。空の辞書の場合は空結果を返します。</returns>
    public HumanResourceAdaptResult Project(
        IReadOnlyDictionary<KeyValuePair<string, string>, List<HumanResource>> usageByGroup,
        IReadOnlyDictionary<KeyValuePair<string, string>, List<HumanResource>>? capacityByGroup = null)
    {
        var result = new HumanResourceAdaptResult();
        if (usageByGroup == null)
        {
            return result;
        }

        foreach (var pair in usageByGroup)
        {
            var usageList = pair.Value;
            // A group with no usage entries produces no resource at all, even if capacity data
            // exists for the same key.
            if (usageList == null || usageList.Count == 0)
            {
                continue;
            }

            // The code is resolved once per group and shared by the resource, its usages and its
            // capacities.
            var code = ResolveCode(usageList);
            result.Resources.Add(new SyncGantt.Models.HumanResource
            {
                Code = code,
                Name = ResolveName(pair.Key),
                Capacity = 0,
                FixedQuantity = 0,
                IsActive = true
            });

            foreach (var item in usageList)
            {
                if (item is null) continue;
                // Usage quantity is the entry's ManCnt, while the capacity points below use the
                // ChartData Quantity instead.
                result.Usages.Add(new HumanResourceUsagePoint
                {
                    HumanResourceCode = code,
                    Time = ((ChartData)item).StartTime,
                    Quantity = (double)item.ManCnt
                });
            }

            // Capacity is read only for keys present in the usage dictionary, so keys found only
            // in capacityByGroup are ignored.
            if (capacityByGroup != null && capacityByGroup.TryGetValue(pair.Key, out var capacityList) && capacityList != null)
            {
                foreach (var item in capacityList)
                {
                    if (item is null) continue;
                    result.Capacities.Add(new HumanResourceCapacityPoint
                    {
                        HumanResourceCode = code,
                        Time = ((ChartData)item).StartTime,
                        Quantity = (double)((ChartData)item).Quantity
                    });
                }
            }
        }

        return result;
    }

    /// <summary>資源コードを先頭の非 null アイテムから解決します。</summary>
    public static string ResolveCode(List<HumanResource> list)
    {
        var hr = list.Find(static hr => hr is not null);
        return hr?.GetKey() ?? string.Empty;
    }

    /// <summary>課コード／係コードから表示名を解決します。</summary>
    private static string ResolveName(KeyValuePair<string, string> groupKey)
    {
        // For example, key "D1" and value "S2" give the name "D1/S2".
        return $"{groupKey.Key}/{groupKey.Value}";
    }

}
