/*
 * Translates between time-scale names and SyncGantt zoom levels, and steps through a fixed
 * coarse-to-fine order of levels. The name mappings are not inverses of each other, because three
 * levels share the name "Hours".
 */
using SyncGantt.Models;

namespace SyncPlanLite.view.control.gantt.sync;

/// <summary>
/// DevExpress GanttTimeScale names ↔ SyncGantt ZoomLevel.
/// </summary>
internal static class TimeScaleZoomMap
{
    /// <summary>
    /// Ordered from coarsest to finest. Step moves by index in this array, so a positive direction
    /// zooms in toward Seconds.
    /// </summary>
    internal static readonly ZoomLevel[] Order =
    [
        ZoomLevel.Quarter,
        ZoomLevel.Months,
        ZoomLevel.Weeks,
        ZoomLevel.Days,
        ZoomLevel.Hours,
        ZoomLevel.Minutes15,
        ZoomLevel.Minutes5,
        ZoomLevel.Minute,
        ZoomLevel.Seconds,
    ];

    /// <summary>
    /// Accepts the singular and plural spelling of each name. Any unrecognised or empty name falls
    /// back to Hours.
    /// </summary>
    internal static ZoomLevel FromTimeScaleName(string name) => name switch
    {
        "Quarter" or "Quarters" => ZoomLevel.Quarter,
        "Month" or "Months" => ZoomLevel.Months,
        "Week" or "Weeks" => ZoomLevel.Weeks,
        "Day" or "Days" => ZoomLevel.Days,
        "Hour" or "Hours" => ZoomLevel.Minutes5,
        "Minute" or "Minutes" => ZoomLevel.Minute,
        "Second" or "Seconds" => ZoomLevel.Seconds,
        _ => ZoomLevel.Hours,
    };

    /// <summary>
    /// Hours, Minutes15 and Minutes5 all collapse to "Hours", because the time-scale side has no
    /// finer hour steps.
    /// </summary>
    internal static string ToTimeScaleName(ZoomLevel level) => level switch
    {
        ZoomLevel.Quarter => "Quarter",
        ZoomLevel.Months => "Months",
        ZoomLevel.Weeks => "Weeks",
        ZoomLevel.Days => "Days",
        ZoomLevel.Hours or ZoomLevel.Minutes15 or ZoomLevel.Minutes5 => "Hours",
        ZoomLevel.Minute => "Minutes",
        ZoomLevel.Seconds => "Seconds",
        _ => "Hours",
    };

    internal static ZoomLevel Step(ZoomLevel current, int direction)
    {
        var index = Array.IndexOf(Order, current);
        if (index < 0)
            index = Array.IndexOf(Order, ZoomLevel.Hours);

        // Clamping keeps the result at the ends of the array instead of wrapping. For example,
        // Days (index 3) with +1 gives Hours, and Seconds with +1 stays Seconds.
        var next = Math.Clamp(index + direction, 0, Order.Length - 1);
        return Order[next];
    }
}
