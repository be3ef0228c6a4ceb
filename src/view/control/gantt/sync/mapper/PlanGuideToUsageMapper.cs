/*
 * Builds indicator series and cumulative usage for the focused activity. Project pools the
 * activity's non-empty attribute values and keeps the first guide for each matching ItemValue. It
 * resolves the most specific guide for the activity's operation code and turns it into a series
 * whose capacity is the guide value. AddUsages then sweeps the given activities into a running
 * total under the same code.
 */
using SyncGantt.Models;
using SyncPlanLite.entity;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

/// <summary>指標（サブリソース）系列と使用状況。</summary>
public sealed class PlanGuideAdaptResult
{
    /// <summary>変換済みの指標系列。</summary>
    public List<SubResource> Series { get; } = [];

    /// <summary>変換済みの指標使用状況。</summary>
    public List<SubResourceUsagePoint> Usages { get; } = [];
}

/// <summary>
/// 選択工程の属性値に対応する <see cref="PlanGuide"/> を、
/// サブリソース（指標折れ線）と使用状況へ変換します。
/// </summary>
public sealed class PlanGuideToUsageMapper
{
    /// <summary>
    /// 工程詳細情報と指標定義から指標系列・使用状況を構築します。
    /// </summary>
    /// <param name="selectedActivity">フォーカス工程。<c>null</c> または属性値なしの場合は空結果。</param>
    /// <param name="planGuides">計画指標定義。<c>null</c> または空の場合は空結果。</param>
    /// <param name="activities">集約範囲内の工程詳細情報（<c>null</c> 可。使用状況構築時に参照）。</param>
    public PlanGuideAdaptResult Project(
        Activity? selectedActivity,
        IReadOnlyList<PlanGuide>? planGuides,
        IReadOnlyList<Activity>? activities)
    {
        var result = new PlanGuideAdaptResult();
        if (selectedActivity is null || planGuides is null || planGuides.Count == 0)
        {
            return result;
        }

        // Values from every attribute are pooled, so a guide matches if its ItemValue equals any
        // one of them.
        var selectedValues = selectedActivity.Item.GetAttrDictionary().Values
            .Where(static v => !string.IsNullOrEmpty(v))
            .Select(static v => v)
            .ToHashSet();
        if (selectedValues.Count == 0)
        {
            return result;
        }

        var seen = new HashSet<string>();
        foreach (var guide in planGuides)
        {
            var itemValue = guide?.ItemValue;
            // The seen set stops one value from producing two series when several guides share it,
            // for example one guide per operation code.
            if (string.IsNullOrEmpty(itemValue) || !selectedValues.Contains(itemValue) || !seen.Add(itemValue))
            {
                continue;
            }

            var code = itemValue;
            // The guide used may differ from the one that matched in the loop. An
            // operation-specific guide wins over a "*" guide, and with neither the value is
            // skipped.
            var guideValue = ResolveGuide(planGuides, selectedActivity.OperationCode, itemValue);
            if (guideValue is null)
            {
                continue;
            }

            result.Series.Add(new SubResource
            {
                Code = code,
                Name = ResolveName(guideValue, itemValue),
                Capacity = (double)(guideValue.GuideValue ?? 0),
                IsActive = true
            });

            AddUsages(result, guideValue, code, activities);
        }

        return result;
    }

    /// <summary>フォーカス工程に合致する <see cref="PlanGuide"/> を解決します（工程個別 > 全工程）。</summary>
    private static PlanGuide? ResolveGuide(
        IReadOnlyList<PlanGuide> planGuides, string operationCode, string itemValue)
        => planGuides.FirstOrDefault(g => g is not null && g.ItemValue == itemValue && g.OperationCode == operationCode)
           ?? planGuides.FirstOrDefault(g => g is not null && g.ItemValue == itemValue && g.OperationCode == "*");

    /// <summary>指標名を解決します（指標種類がある場合は付記）。</summary>
    private static string ResolveName(PlanGuide guide, string itemValue)
        => string.IsNullOrWhiteSpace(guide.GuideType) ? itemValue : $"{itemValue} ({guide.GuideType})";

    /// <summary>
    /// 集約範囲内の工程詳細情報から指標使用状況（累積値）を構築します。
    /// </summary>
    private static void AddUsages(
        PlanGuideAdaptResult result, PlanGuide guide, string code, IReadOnlyList<Activity>? activities)
    {
        if (activities is null || activities.Count == 0)
        {
            return;
        }

        var deltas = new SortedDictionary<DateTime, decimal>();
        foreach (var activity in activities)
        {
            if (activity is null || activity.ReadOnly)
            {
                continue;
            }

            // Only activities whose attribute named by ItemAttr equals the guide's value count.
            // Read-only ones were already excluded above.
            if (activity.Item.GetAttr(guide.ItemAttr) != guide.ItemValue)
            {
                continue;
            }

            var weight = ResolveWeight(activity, guide);
            // Keys are seeded with zero because += on a missing SortedDictionary key throws
            // KeyNotFoundException. An activity whose start equals its end adds and removes its
            // weight at the same instant, netting zero.
            if (!deltas.ContainsKey(activity.StartTime))
            {
                deltas[activity.StartTime] = 0m;
            }

            if (!deltas.ContainsKey(activity.EndTime))
            {
                deltas[activity.EndTime] = 0m;
            }

            deltas[activity.StartTime] += weight;
            deltas[activity.EndTime] -= weight;
        }

        var running = 0m;
        // For example, A from 8:00 to 10:00 weighing 2 and B from 9:00 to 11:00 weighing 3 give
        // points of 2 at 8:00, 5 at 9:00, 3 at 10:00 and 0 at 11:00.
        foreach (var delta in deltas)
        {
            running += delta.Value;
            result.Usages.Add(new SubResourceUsagePoint
            {
                SubResourceCode = code,
                Time = delta.Key,
                Quantity = (double)running
            });
        }
    }

    /// <summary>工程 1 件あたりの指標重みを解決します。</summary>
    private static decimal ResolveWeight(Activity activity, PlanGuide guide)
    {
        // With no factor attribute, every activity weighs zero, so the series still gets points
        // but all of them at zero.
        if (string.IsNullOrEmpty(guide.GuideFactorAttr))
        {
            return 0m;
        }

        // "bor" reads the factor from the first Bor whose routing code matches the activity's, or
        // zero if there is none. "mo" reads it from MfgOrderData, and any other prefix gives zero.
        return guide.GetPrefix() switch
        {
            "bor" => (activity.Bors.FindAll(b => b.RoutingCode == activity.RoutingCode).FirstOrDefault()?.GetBorFactor(guide.GuideFactorAttr)) ?? 0m,
            "mo" => activity.MfgOrderData.GetMoAttr(guide.GuideFactorAttr),
            _ => 0m
        };
    }
}
