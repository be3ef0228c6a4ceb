/*
 * Converts per-code sub-resource usage lists into sub-resource entries and usage points. Each code
 * with a non-empty list yields one entry, named and sized from the optional resolver's result when
 * it returns one. It also yields one point per non-null item, taken from its ChartData start time
 * and quantity and tagged with the same code.
 */
using SyncGantt.Models;
using SyncPlanLite.entity;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

/// <summary>変換済みのサブリソース系列と使用状況。</summary>
public sealed class SubResourceAdaptResult
{
    /// <summary>変換後のサブリソース一覧。</summary>
    public List<SubResource> SubResources { get; } = [];

    /// <summary>変換後のサブリソース使用状況。</summary>
    public List<SubResourceUsagePoint> Usages { get; } = [];
}

/// <summary>サブリソース系列（設備系）使用状況を表示モデルへ変換します。</summary>
public sealed class SubResourceToUsageMapper
{
    /// <summary>
    /// <paramref name="usageByCode"/> から本体サブリソース系列と系統の使用状況を構築します。
    /// </summary>
    /// <param name="usageByCode">系統ごとの系列使用状況（本体 <c>ActivityData.SubResourceDataByKey</c>）。</param>
    /// <param name="subResourceResolver">系統コードからメタ情報（名称・容量）を解決するデリゲート。<c>null</c> の場合は系統コードを名称として使用。</param>
    /// <remarks>系統単位のメタ情報（名称・容量）を <see cref="SubResourceAdaptResult.SubResources"/> へ、
    /// 系列値を <see cref="SubResourceAdaptResult.Usages"/> へ変換する。</remarks>
    public SubResourceAdaptResult Project(
        IReadOnlyDictionary<string, List<SubResourceUsageData>> usageByCode,
        Func<string, SyncPlanLite.entity.Resource?>? subResourceResolver = null)
    {
        var result = new SubResourceAdaptResult();
        if (usageByCode == null)
        {
            return result;
        }

        foreach (var pair in usageByCode)
        {
            var usageList = pair.Value;
            // Codes with null or empty lists are skipped entirely, so no entry is made and the
            // resolver is not called for them.
            if (usageList == null || usageList.Count == 0)
            {
                continue;
            }

            var code = pair.Key;
            // Called once per code. A null resolver or a null result leaves the name as the code
            // and the capacity at zero.
            var meta = subResourceResolver?.Invoke(code);

            result.SubResources.Add(new SubResource
            {
                Code = code,
                Name = ResolveName(meta, code),
                Capacity = meta?.Quantity ?? 0,
                IsActive = true
            });

            foreach (var item in usageList)
            {
                if (item is null) continue;
                // Points keep the list's order, since no sorting or merging by time is done here.
                result.Usages.Add(new SubResourceUsagePoint
                {
                    SubResourceCode = code,
                    Time = ((ChartData)item).StartTime,
                    Quantity = (double)((ChartData)item).Quantity
                });
            }
        }

        return result;
    }

    /// <summary>名称を解決します（メタ情報に名称がある場合は採用）。</summary>
    private static string ResolveName(SyncPlanLite.entity.Resource? meta, string code)
    {
        // A resource whose name is empty or only whitespace also falls back to the code.
        if (meta != null && !string.IsNullOrWhiteSpace(meta.ResourceName))
        {
            return meta.ResourceName;
        }

        return code;
    }
}
