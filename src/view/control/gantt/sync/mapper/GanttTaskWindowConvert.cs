using System;
using SyncGantt.Models;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

/// <summary>
/// Converts between Gantt bar coordinates (bar edges, hatch ears) and
/// domain process coordinates (business start/end).
///
/// Gantt bar windows consist of three zones along the time axis:
///   [bar start − prepare] | [processStart…processEnd] | [processEnd + teardown]
/// </summary>
internal static class GanttTaskWindowConvert {
    public static DateTime ToProcessStart(DateTime barStart, TimeSpan? prepare)
        => barStart + Positive(prepare);

    public static DateTime ToProcessEnd(DateTime barStart, DateTime barEnd,
                                        TimeSpan? prepare, TimeSpan? teardown) {
        DateTime processStart = ToProcessStart(barStart, prepare);
        DateTime processEnd   = barEnd - Positive(teardown);
        // Clamped because a teardown longer than the bar's remaining length would put the end
        // before the start; a zero-length process is returned instead of a negative one.
        return processEnd < processStart ? processStart : processEnd;
    }

    public static DateTime ToProcessStart(GanttTask task)
        => ToProcessStart(task.StartDate, task.PrepareDuration);

    public static DateTime ToProcessEnd(GanttTask task)
        => ToProcessEnd(task.StartDate, task.EndDate,
                        task.PrepareDuration, task.TeardownDuration);

    public static DateTime ToBarStart(DateTime processStart, TimeSpan? prepare)
        => processStart - Positive(prepare);

    /// <summary>
    /// The clamp in ToProcessEnd is not undone here, so a clamped end does not map back to the
    /// original bar end.
    /// </summary>
    public static DateTime ToBarEnd(DateTime processEnd, TimeSpan? teardown)
        => processEnd + Positive(teardown);

    /// <summary>
    /// Null, zero and negative spans all count as no time, so 30 minutes of prepare shifts the edge
    /// by 30 minutes while -30 minutes shifts it by nothing.
    /// </summary>
    private static TimeSpan Positive(TimeSpan? span)
        => span.HasValue && span.Value > TimeSpan.Zero ? span.Value : TimeSpan.Zero;
}
