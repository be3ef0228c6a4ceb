/*
 * Converts item inventory histories into item metadata and polyline vertices for a chart. Project
 * either walks every dictionary entry or, when itemCodes is given, only those codes in that order.
 * ProjectItem adds one item record from the first non-null trend, then one point per trend. It can
 * drop repeats of the previous quantity but always keeps the final non-null point.
 */
using SyncGantt.Models;
using SyncPlanLite.entity;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

/// <summary>品目在庫の折線を線形プロット点へ変換した結果。</summary>
public sealed class InventoryTrendAdaptResult
{
    /// <summary>変換後の在庫品目メタ情報。</summary>
    public List<InventoryItem> Items { get; } = [];

    /// <summary>変換後の在庫時系列点。</summary>
    public List<InventoryTrendPoint> Points { get; } = [];
}

/// <summary>
/// <see cref="InventoryTrend"/>（品目単位の在庫推移）を折線の頂点列へ変換する。
/// </summary>
public sealed class InventoryTrendToPointMapper
{
    /// <summary>連続した同一量の遷移点を畳み込むかどうか（品目ごとに末尾は必ず残す）。</summary>
    public bool CollapseFlatSegments { get; set; } = true;

    /// <summary>
    /// <paramref name="trendsByItem"/> から品目メタと折線頂点点を構築します。
    /// <paramref name="itemCodes"/> を指定すると、その品目かつデータが存在する分のみを対象とし、
    /// 指定順で出力します。
    /// </summary>
    public InventoryTrendAdaptResult Project(
        IReadOnlyDictionary<string, List<InventoryTrend>> trendsByItem,
        IReadOnlyCollection<string>? itemCodes = null)
    {
        var result = new InventoryTrendAdaptResult();
        if (trendsByItem == null)
        {
            return result;
        }

        if (itemCodes is null)
        {
            foreach (var pair in trendsByItem)
            {
                ProjectItem(pair.Key, pair.Value, result);
            }

            return result;
        }

        // The ordinal set drops repeated codes so each item is emitted once. Null or empty codes
        // and codes missing from the dictionary are skipped, and an empty itemCodes yields an
        // empty result.
        var seen = new HashSet<string>(StringComparer.Ordinal);
        foreach (var itemCode in itemCodes)
        {
            if (!string.IsNullOrEmpty(itemCode) && seen.Add(itemCode)
                && trendsByItem.TryGetValue(itemCode, out var trendList))
            {
                ProjectItem(itemCode, trendList, result);
            }
        }

        return result;
    }

    private void ProjectItem(string itemCode, List<InventoryTrend>? trendList, InventoryTrendAdaptResult result)
    {
        if (trendList == null)
        {
            return;
        }

        var meta = trendList.Find(static t => t is not null);
        // A list holding only nulls adds neither an item nor any points.
        if (meta is null)
        {
            return;
        }

        result.Items.Add(new InventoryItem
        {
            ItemCode = itemCode,
            ItemName = meta.ItemName ?? itemCode,
            ItemType = ToItemType(meta.ItemType),
            IsActive = true
        });

        // 端点は折線の始終点として必ず残す
        var lastIndex = trendList.FindLastIndex(static t => t is not null);
        // Starts as null so the first non-null trend is always emitted.
        double? lastQuantity = null;
        for (var index = 0; index < trendList.Count; index++)
        {
            var trend = trendList[index];
            if (trend is null)
            {
                continue;
            }

            var quantity = (double)((ChartData)trend).Quantity;
            // For example, quantities 5, 5, 5, 3, 3 emit the first 5, the first 3 and the final 3,
            // so the line still reaches the last time.
            if (CollapseFlatSegments && quantity == lastQuantity && index != lastIndex)
            {
                continue;
            }

            result.Points.Add(new InventoryTrendPoint
            {
                ItemCode = itemCode,
                Time = ((ChartData)trend).StartTime,
                Quantity = quantity
            });
            lastQuantity = quantity;
        }
    }

    /// <summary>
    /// An undefined numeric type falls back to Material instead of throwing.
    /// </summary>
    private static InventoryItemType ToItemType(int itemType)
        => Enum.IsDefined(typeof(InventoryItemType), itemType)
            ? (InventoryItemType)itemType
            : InventoryItemType.Material;
}
