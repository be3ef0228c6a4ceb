/*
 * Maps precedence relation codes to a dependency type, and move minutes to lag hours.
 */
using SyncGantt.Models;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

/// <summary>
/// 先行順序付け係数 → 汎用ガント依存の数値フィールドレベル変換。
/// </summary>
public static class PrecedenceDependencyConvert
{
    /// <summary>1 時間あたりの分数（遅延時間の単位変換）。</summary>
    private const double MinutesPerHour = 60.0;

    /// <summary>
    /// 関係性区分（先頭=先行側, 末尾=後続側。E/F=終了, それ以外=開始）を依存種類へ変換する。
    /// </summary>
    /// <param name="relation">関係性区分の charコード列。null または空は終了-開始扱い。</param>
    public static DependencyType ToDependencyType(string? relation)
    {
        if (string.IsNullOrEmpty(relation))
        {
            return DependencyType.FinishStart;
        }

        // Only the first and last characters count. "SE" gives StartFinish and "ES" gives
        // FinishStart, while a one-character "E" is both ends and gives FinishFinish.
        var from = IsFinishEdge(relation[0]);
        var to = IsFinishEdge(relation[^1]);
        if (from && to)
        {
            return DependencyType.FinishFinish;
        }

        if (!from && to)
        {
            return DependencyType.StartFinish;
        }

        // Any character other than E or F, in either case, reads as a start edge, so "SS" or "XY"
        // gives StartStart.
        return from ? DependencyType.FinishStart : DependencyType.StartStart;
    }

    private static bool IsFinishEdge(char c)
        => c == 'E' || c == 'F' || c == 'e' || c == 'f';

    /// <summary>
    /// 移動時間（分）を依存 1 件の遅延時間（時間単位）へ変換する。
    /// 負の値はそのまま負の遅延時間となる。
    /// </summary>
    public static double MoveTimeToLagHours(decimal moveTimeMinutes)
        => (double)moveTimeMinutes / MinutesPerHour;
}
