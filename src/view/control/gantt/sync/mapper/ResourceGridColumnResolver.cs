/*
 * Turns left-table settings into the resource grid's column definitions. Resolve tries the four
 * standard columns and then the extra column in a fixed order, skipping each one that is hidden or
 * has no positive width. Kept widths are scaled from 96 DPI to the target DPI, and headers come
 * from the optional localizer. If no column survives, a single name column is returned.
 */
using SyncGantt.Models;
using SmartGanttConfiguration.system;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

/// <summary>
/// 資源一覧の列表示設定（<see cref="GanttLeftTableConfiguration"/>）から、行コントロール側の列定義
/// （<see cref="ResourceGridColumn"/>）を解決する純粋変換。
/// </summary>
public static class ResourceGridColumnResolver
{
    /// <summary>
    /// 資源一覧の <paramref name="config"/>（左テーブル設定）から列定義を解決する。
    /// 幅が 0 以下の列と表示フラグが false の列は非表示。
    /// </summary>
    public static IReadOnlyList<ResourceGridColumn> Resolve(
        GanttLeftTableConfiguration config,
        Func<string, string?>? localize = null,
        int dpi = DefaultDpi)
    {
        if (config == null) throw new ArgumentNullException(nameof(config));
        // A capacity of five matches the most columns that can be added here.
        var columns = new List<ResourceGridColumn>(5);
        Add(columns, ResourceGridField.Division, config.VisibleDivisionColumn, config.DivisionColumnWidth, "Division", localize, dpi);
        Add(columns, ResourceGridField.ResourceNumber, config.VisibleResourceNumberColumn, config.ResourceNumberColumnWidth, "ResourceNumber", localize, dpi);
        Add(columns, ResourceGridField.Name, config.VisibleResourceColumn, config.ResourceColumnWidth, "ResourceName", localize, dpi);
        Add(columns, ResourceGridField.Quantity, config.VisibleResourceQuantityColumn, config.ResourceQuantityColumnWidth, "ResourceQuantityColumnName", localize, dpi);
        // 名称に対応する追加情報列
        AddExtra(columns, "NoAutoPlanDisplay", config.VisibleNoAutoPlanColumn, config.NoAutoPlanColumnWidth, "NoAutoPlanColumn", localize, dpi);

        // 全列オフでも「名称」列は最低限保持する。
        if (columns.Count == 0)
        {
            // The fallback width is used as it stands, not passed through ToPixels, so it stays
            // 160 at every DPI.
            columns.Add(new ResourceGridColumn
            {
                Field = ResourceGridField.Name,
                HeaderText = Localize(localize, "ResourceName"),
                Width = NameFallbackWidth
            });
        }

        return columns;
    }

    /// <summary>標準列を追加する（非表示の列は追加しない）。</summary>
    private static void Add(
        List<ResourceGridColumn> columns, ResourceGridField field, bool visible, int width,
        string textKey, Func<string, string?>? localize, int dpi)
    {
        // Both checks must pass, so a visible column with width 0 is still dropped.
        if (IsHidden(visible, width))
        {
            return;
        }
        // Field identifies a standard column, while extra columns set ExtraKey instead.
        columns.Add(new ResourceGridColumn
        {
            Field = field,
            HeaderText = Localize(localize, textKey),
            Width = ToPixels(width, dpi)
        });
    }

    /// <summary>追加列（「名称」値対応の列等）。</summary>
    private static void AddExtra(
        List<ResourceGridColumn> columns, string extraKey, bool visible, int width,
        string textKey, Func<string, string?>? localize, int dpi)
    {
        if (IsHidden(visible, width))
        {
            return;
        }
        // Extra columns carry only ExtraKey, such as "NoAutoPlanDisplay", the same key
        // ResourceToGanttResourceMapper writes with SetExtra, and leave Field at its default.
        columns.Add(new ResourceGridColumn
        {
            ExtraKey = extraKey,
            HeaderText = Localize(localize, textKey),
            Width = ToPixels(width, dpi)
        });
    }

    /// <summary>表示フラグがオフ、または幅 0 以下の列は非表示。</summary>
    private static bool IsHidden(bool visible, int width) => !visible || width <= 0;

    /// <summary>
    /// 設定上の幅（旧チャートと同じく 96DPI 基準の px）を表示 DPI の px へ換算する。
    /// 端数は切り捨て、最小 1px。
    /// </summary>
    internal static int ToPixels(int width, int dpi = DefaultDpi)
    {
        // A zero or negative dpi is treated as 96, which gives a 1:1 scale. Small widths rely on
        // the clamp: width 1 at 72 DPI gives 0.75, which is truncated to 0 and then raised to 1.
        var effectiveDpi = dpi > 0 ? dpi : DefaultDpi;
        // For example, 100 gives 100px at 96 DPI and 150px at 144 DPI.
        var px = width * effectiveDpi / 96.0;
        // The result is truncated, with a minimum of 1px.
        return Math.Max(1, (int)px);
    }

    /// <summary>
    /// A missing localizer, or one that returns null, empty or blank text, leaves the header null
    /// rather than empty.
    /// </summary>
    private static string? Localize(Func<string, string?>? localize, string key)
    {
        var text = localize?.Invoke(key);
        return string.IsNullOrWhiteSpace(text) ? null : text;
    }

    /// <summary>標準表示解像度（96DPI）。DPI 取得不能時のフォールバック。</summary>
    internal const int DefaultDpi = 96;

    /// <summary>解決列を 1 列も持てない場合のフォールバック幅（標準「名称」列の既定幅）。</summary>
    private const int NameFallbackWidth = 160;
}
