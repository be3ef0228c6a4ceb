/*
 * Assigns a bar colour to each activity by grouping activities on the string value of one
 * configured column, then resolving one colour per distinct value. Special column codes are read
 * through GetColumnValue. The colour rule is chosen by column code in the overridable
 * ResolveColor, with a category palette indexed by first-appearance order as the default.
 */
using System.Drawing;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.user;
using SyncPlanLite.entity;
using SyncPlanLite.view.control.gantt;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

/// <summary>
/// Maps Activity to bar colors. No DevExpress dependency.
/// Does not handle fixed activities — those are shown via hatching in BarStyle.
/// </summary>
public class ActivityBarColorMapper
{
    private readonly DataTableColumn[] _activityColumns;
    private readonly DivisionColorConfiguration? _divisionColors;

    public ActivityBarColorMapper(
        DataTableColumn[]? activityColumns,
        DivisionColorConfiguration? divisionColors)
    {
        // A null column list becomes empty, so a lookup later finds nothing instead of throwing.
        _activityColumns = activityColumns ?? [];
        _divisionColors = divisionColors;
    }

    /// <summary>
    /// アクティビティIDをキーとした色辞書を返す。
    /// 呼び出し側でマッピングテーブルを作る不要。
    /// </summary>
    public Dictionary<long, Color> BuildColors(string code, IEnumerable<Activity> activities)
    {
        if (activities == null) throw new ArgumentNullException(nameof(activities));
        // Reuses the sequence when it is already an indexable list, so it is enumerated only once.
        var acts = (activities as IReadOnlyList<Activity>) ?? activities.ToList();
        var columnInfo = Array.Find(_activityColumns, c => c.Code == code);

        var keys = new string[acts.Count];
        var grouping = new Dictionary<string, int>();
        for (var i = 0; i < acts.Count; i++)
        {
            // If the code matches no configured column, every activity gets the key "", forming a
            // single group with index 0.
            var s = columnInfo != null ? GetColumnValue(acts[i], columnInfo)?.ToString() ?? "" : "";
            keys[i] = s;
            // TryAdd keeps the first index for a value. For values A, B, A the grouping is A→0,
            // B→1, so the first and third activities share palette colour 0.
            grouping.TryAdd(s, grouping.Count);
        }

        var colorMap = new Dictionary<string, Color>(grouping.Count);
        foreach (var (key, idx) in grouping)
            colorMap[key] = ResolveColor(code, key, idx);

        var result = new Dictionary<long, Color>(acts.Count);
        // If two activities share an Id, the later one's colour overwrites the earlier.
        for (var i = 0; i < acts.Count; i++)
            result[acts[i].Id] = colorMap[keys[i]];

        return result;
    }

    /// <summary>DisplayLabel0 や FontColorKey など特殊フィールドの値も含めて取得する。
    /// 見切りサンプル等、設定に "DisplayLabel0" などのコードで指定して色分けしたい場合に使用する。</summary>
    public static object GetColumnValue(Activity activity, DataTableColumn columnInfo)
    {
        // DisplayLabel0 takes the first line of the label and DisplayLabel1 the second. A label
        // with fewer lines yields an empty string.
        object value = columnInfo.Code switch
        {
            "DemandCode" => activity.GetDemandCode()!,
            "IsFixed" => activity.GetIsFixed(),
            "IsDelay" => activity.GetIsDelay(),
            "DisplayLabel0" => activity.DisplayLabel?.Split('\n')[0] ?? string.Empty,
            "DisplayLabel1" => activity.DisplayLabel?.Split('\n') is [_, var plannerNoticeNo, ..] ? plannerNoticeNo : string.Empty,
            "Description" => activity.GetDescription()!,
            // An activity carries only its division's code; the division colours come keyed by it.
            "DivisionName" => activity.DivisionCode,
            "FontColorKey" => GetFontColorKey(activity.GetDescription(), activity.PlannerNote),
            _ => activity.GetPropertyValue(columnInfo)!
        };

        // Some branches can produce null despite the null-forgiving operators, so null is
        // normalised to "" before the value is used as a grouping key.
        return value ?? "";
    }

    /// <summary>
    /// Returns "Description" if a description has text, otherwise "PlannerNote" if the note has
    /// text, otherwise a single space.
    /// </summary>
    public static string GetFontColorKey(string? description, string? plannerNote)
    {
        if (!string.IsNullOrWhiteSpace(description))
            return "Description";

        if (!string.IsNullOrWhiteSpace(plannerNote))
            return "PlannerNote";
        return " ";
    }

    /// <summary>
    /// バー塗り色の解決。デフォルトは GetCategoryColor(idx)。
    /// 派生クラスでオーバーライドすると用途別の色分けが可能。
    /// </summary>
    protected virtual Color ResolveColor(string code, string value, int idx) => code switch
    {
        "ColorCode" => ParseColorCode(value),
        "IsDelay" => GetIsDelayColor(value),
        "DivisionName" or "DivisionCode" => _divisionColors?.GetColor(value) ?? Color.White,
        "ApprovalStatus" => GanttColors.GetApprovalStatusColor(value),
        _ => GanttColors.GetCategoryColor(idx)
    };

    /// <summary>
    /// Empty values become white. Any other value is prefixed with "#" and read as an HTML colour
    /// string.
    /// </summary>
    private static Color ParseColorCode(string value)
        => string.IsNullOrEmpty(value)
            ? Color.White
            : ColorTranslator.FromHtml("#" + value);

    /// <summary>
    /// Values that are not integers, or that do not match a known DelayType, are shown blue.
    /// </summary>
    private static Color GetIsDelayColor(string value)
        => int.TryParse(value, out var v)
            ? (DelayType)v switch
            {
                DelayType.NotComplete => GanttColors.Red,
                DelayType.TightComplete => GanttColors.Yellow,
                DelayType.Complete => GanttColors.Blue,
                DelayType.EarlyComplete => GanttColors.Green,
                _ => GanttColors.Blue
            }
            : GanttColors.Blue;
}
