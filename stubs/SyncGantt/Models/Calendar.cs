// Stand-in for the SyncGantt chart library (no registry serves it): SyncGantt.Models, the work
// calendars. A calendar is a weekly pattern of working segments (NodaTime local times) plus dated
// exceptions (holidays, days with other hours). The chart shades a row's non-working time from the
// calendar mapped to its resource. Written from the program's callers (WorkCalendarMapper).
using NodaTime;

namespace SyncGantt.Models;

public class WorkCalendar
{
    public string Id { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string TimeZoneId { get; set; } = string.Empty;
    public List<WorkingDayPattern> WorkingDayPatterns { get; set; } = new List<WorkingDayPattern>();
    public List<CalendarException> Exceptions { get; set; } = new List<CalendarException>();

    /// <summary>Working segments of a date as [start, end) ticks of the day: an exception that
    /// covers the date wins over the weekly pattern.</summary>
    internal List<(long Start, long End)> GetWorkingTicks(DateTime date)
    {
        var localDate = LocalDate.FromDateTime(date.Date);
        var exception = Exceptions.LastOrDefault(e => e.StartDate <= localDate && localDate <= e.EndDate);
        IEnumerable<WorkSegment> segments;
        if (exception != null)
        {
            segments = exception.IsWorkingOverride ? exception.OverrideSegments ?? new List<WorkSegment>() : new List<WorkSegment>();
        }
        else
        {
            segments = WorkingDayPatterns.Where(p => p.Day == date.DayOfWeek).SelectMany(p => p.Segments);
        }
        // LocalTime.MaxValue stands for the end of the day.
        return segments
            .Select(s => (s.Start.TickOfDay, s.End == LocalTime.MaxValue ? TimeSpan.TicksPerDay : s.End.TickOfDay))
            .OrderBy(s => s.Item1)
            .ToList();
    }
}

public class WorkingDayPattern
{
    public DayOfWeek Day { get; set; }
    public List<WorkSegment> Segments { get; set; } = new List<WorkSegment>();
}

public class WorkSegment
{
    public LocalTime Start { get; set; }
    public LocalTime End { get; set; }
    public double CapacityFactor { get; set; } = 1d;
}

public enum CalendarExceptionType
{
    Holiday,
    SingleDay,
}

/// <summary>Dates (inclusive) that are off, or that work <see cref="OverrideSegments"/> only.</summary>
public class CalendarException
{
    public string Name { get; set; } = string.Empty;
    public CalendarExceptionType Type { get; set; }
    public LocalDate StartDate { get; set; }
    public LocalDate EndDate { get; set; }
    public bool IsWorkingOverride { get; set; }
    public List<WorkSegment> OverrideSegments { get; set; }
}
