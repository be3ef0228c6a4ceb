/*
 * Builds a new SyncGantt work calendar from a base calendar, global holidays and optional resource
 * breaks, without writing to the base calendar. Each holiday becomes a one-day non-working
 * exception. Breaks are split into per-day tick ranges, merged per date and subtracted from that
 * weekday's working segments. A day whose segments are fully covered becomes a non-working
 * SingleDay exception, and a partly covered day gets override segments. `HasSameContent` compares
 * two calendars in order, which makes the order of the exceptions significant.
 */
using SyncGantt.Models;
using SyncPlanLite.entity;
using WorkCalendar = SyncGantt.Models.WorkCalendar;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

/// <summary>
/// 휴일(<see cref="Holiday"/>)과 휴식시간(<see cref="ResourceBreak"/>)을
/// SyncGantt 작업 달력(<see cref="WorkCalendar"/>)으로 사상한다.
///
/// 휴식시간은 기간(start/end)이 자유롭고, 중첩·다중 처리가 가능하다.
/// 따라서 일별로 모두 펼쳐(flatten) 휴일과 동일하게 휴업일/구간 예외로 근사한다.
/// </summary>
public sealed class WorkCalendarMapper
{
    /// <summary>
    /// 전역 달력 사상 — 리소스별 사상과 같은 코어를 쓴다.
    /// </summary>
    public WorkCalendar Project(
        IEnumerable<Holiday> holidays,
        WorkCalendar? baseCalendar = null)
        => ProjectResourceCalendar(breaks: null, holidays: holidays, baseCalendar: baseCalendar);

    /// <summary>
    /// 리소스의 휴식시간과 전역 휴일을 달력으로 사상한다.
    /// 휴일과 겹치는 날은 휴일(휴업일)이 우선한다.
    /// </summary>
    public WorkCalendar ProjectResourceCalendar(
        IEnumerable<ResourceBreak>? breaks,
        IEnumerable<Holiday>? holidays = null,
        WorkCalendar? baseCalendar = null,
        string? calendarId = null)
    {
        // With no base calendar, the name, time zone and patterns come from a fresh WorkCalendar;
        // `calendarId` replaces only the Id, and the pattern list is copied into a new list.
        var source = baseCalendar ?? new WorkCalendar();
        var calendar = new WorkCalendar
        {
            Id = calendarId ?? source.Id,
            Name = source.Name,
            TimeZoneId = source.TimeZoneId,
            WorkingDayPatterns = source.WorkingDayPatterns.ToList(),
        };

        // Holiday dates are gathered so break days that fall on a holiday are skipped, and holiday
        // exceptions are added before any break exception.
        var holidayDates = new HashSet<NodaTime.LocalDate>();
        if (holidays is not null)
        {
            foreach (var holiday in holidays)
            {
                var ex = ToException(holiday);
                calendar.Exceptions.Add(ex);
                holidayDates.Add(ex.StartDate);
            }
        }

        if (breaks is not null)
        {
            foreach (var ex in FlattenBreaks(breaks, calendar.WorkingDayPatterns, holidayDates))
            {
                calendar.Exceptions.Add(ex);
            }
        }

        return calendar;
    }

    private static CalendarException ToException(Holiday holiday)
    {
        // A null holiday throws and aborts the whole projection, while null breaks are skipped.
        if (holiday == null) throw new ArgumentNullException(nameof(holiday));
        var date = NodaTimeConvert.ToLocalDate(holiday.Date);
        return new CalendarException
        {
            Name = holiday.HolidayName,
            Type = CalendarExceptionType.Holiday,
            StartDate = date,
            EndDate = date,
            IsWorkingOverride = false,
        };
    }

    /// <summary>
    /// 휴식시간을 날짜별로 펼쳐 예외로 만든다. 한 날짜에 겹치는 휴식시간은
    /// 타입 우선순위 없이 합집합으로 처리한다.
    /// </summary>
    private static IEnumerable<CalendarException> FlattenBreaks(
        IEnumerable<ResourceBreak> breaks,
        IReadOnlyList<WorkingDayPattern> patterns,
        HashSet<NodaTime.LocalDate> holidayDates)
    {
        // 날짜별로 겹치는 휴식시간을 합집합해 둔다(타입 정보는 라벨에만 쓴다).
        var byDay = new Dictionary<DateTime, DayBreaks>();
        foreach (var brk in breaks)
        {
            // Null, removed, zero-length or reversed breaks are ignored.
            if (brk is null || brk.Removed || brk.EndTime <= brk.StartTime)
            {
                continue;
            }

            // A break from Mon 22:00 to Wed 02:00 yields Mon [22:00, 24:00), all of Tue and Wed
            // [00:00, 02:00).
            for (var day = brk.StartTime.Date; day <= brk.EndTime.Date; day = day.AddDays(1))
            {
                long startTick = day == brk.StartTime.Date ? brk.StartTime.TimeOfDay.Ticks : 0;
                long endTick = day == brk.EndTime.Date ? brk.EndTime.TimeOfDay.Ticks : TimeSpan.TicksPerDay;
                // A break ending exactly at midnight gives an empty range on its end day, which is
                // skipped.
                if (endTick <= startTick)
                {
                    continue;
                }
                if (!byDay.TryGetValue(day, out var dayBreaks))
                {
                    byDay[day] = dayBreaks = new DayBreaks();
                }
                dayBreaks.Cuts.Add((startTick, endTick));
                dayBreaks.Types.Add(brk.BreakType); // 겹치는 모든 타입을 순서대로 보존
            }
        }

        // Days are emitted in date order whatever order the breaks came in.
        foreach (var (day, dayBreaks) in byDay.OrderBy(kv => kv.Key))
        {
            var localDate = NodaTimeConvert.ToLocalDate(day);
            if (holidayDates.Contains(localDate))
            {
                continue; // 휴일이 우선
            }

            // All patterns for the weekday count, and their segments are handled together.
            var applicable = patterns
                .Where(p => p.Day == day.DayOfWeek)
                .SelectMany(p => p.Segments)
                .ToList();
            if (applicable.Count == 0)
            {
                continue; // 근무일 패턴이 없는 날은 영향 없음
            }

            var pieces = new List<WorkSegment>();
            bool changed = false;
            foreach (var seg in applicable)
            {
                long segStart = seg.Start.TickOfDay;
                long segEnd = seg.End.TickOfDay;
                // Example: segment 08:00–17:00 with a cut of 12:00–13:00 leaves [08:00, 12:00) and
                // [13:00, 17:00), each keeping the segment's CapacityFactor.
                var remaining = SubtractCuts(segStart, segEnd, dayBreaks.Cuts);
                // A day only becomes an exception if at least one segment was actually cut, so
                // breaks outside working hours produce nothing.
                if (remaining.Count != 1 || remaining[0].Start != segStart || remaining[0].End != segEnd)
                {
                    changed = true;
                }
                foreach (var piece in remaining)
                {
                    pieces.Add(new WorkSegment
                    {
                        Start = NodaTimeConvert.LocalTimeFromTicks(piece.Start),
                        End = NodaTimeConvert.LocalTimeFromTicks(piece.End),
                        CapacityFactor = seg.CapacityFactor,
                    });
                }
            }

            if (!changed)
            {
                continue;
            }

            // 겹치는 타입들을 순서대로(중복 제거) 연결해 표시한다. 의미 판단용 키가 아닌 표시용 라벨이다.
            var label = string.Join("/", dayBreaks.Types.Select(BreakLabel).Distinct());

            // No pieces left means the breaks covered every segment, giving a non-working day;
            // otherwise the remaining pieces replace that day's hours.
            if (pieces.Count == 0)
            {
                yield return new CalendarException
                {
                    Name = label,
                    Type = CalendarExceptionType.SingleDay,
                    StartDate = localDate,
                    EndDate = localDate,
                    IsWorkingOverride = false,
                };
            }
            else
            {
                yield return new CalendarException
                {
                    Name = label,
                    Type = CalendarExceptionType.SingleDay,
                    StartDate = localDate,
                    EndDate = localDate,
                    IsWorkingOverride = true,
                    OverrideSegments = pieces,
                };
            }
        }
    }

    /// <summary>
    /// 두 달력이 같은 내용(시간대, 근무일 패턴, 이름을 포함한 예외 목록)을 갖는지 비교한다.
    /// </summary>
    public static bool HasSameContent(WorkCalendar a, WorkCalendar b)
    {
        // Id and Name are not compared, and patterns and exceptions must match in the same order.
        if (ReferenceEquals(a, b))
        {
            return true;
        }
        if (a.TimeZoneId != b.TimeZoneId
            || !SameSequence(a.WorkingDayPatterns, b.WorkingDayPatterns,
                (x, y) => x.Day == y.Day && SameSegments(x.Segments, y.Segments)))
        {
            return false;
        }

        return SameSequence(a.Exceptions, b.Exceptions, SameException);
    }

    private static bool SameException(CalendarException x, CalendarException y)
    {
        if (x.Name != y.Name || x.Type != y.Type || x.StartDate != y.StartDate || x.EndDate != y.EndDate
            || x.IsWorkingOverride != y.IsWorkingOverride)
        {
            return false;
        }
        // A null segment list only equals null, not an empty list.
        if (x.OverrideSegments is null)
        {
            return y.OverrideSegments is null;
        }
        return y.OverrideSegments is not null && SameSegments(x.OverrideSegments, y.OverrideSegments);
    }

    private static bool SameSegments(List<WorkSegment> x, List<WorkSegment> y)
        => SameSequence(x, y, (s, t) => s.Start == t.Start && s.End == t.End && s.CapacityFactor.Equals(t.CapacityFactor));

    private static bool SameSequence<T>(List<T> x, List<T> y, Func<T, T, bool> same)
    {
        if (x.Count != y.Count)
        {
            return false;
        }
        for (var i = 0; i < x.Count; i++)
        {
            if (!same(x[i], y[i]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>한 근무 구간 [segStart, segEnd)에서 겹침 구간을 차집합해 남는 조각들을 반환한다(tick 단위).</summary>
    private static List<(long Start, long End)> SubtractCuts(long segStart, long segEnd, List<(long Start, long End)> cuts)
    {
        // Segments are half-open, so a cut that only touches a piece's edge leaves it whole.
        var result = new List<(long Start, long End)> { (segStart, segEnd) };
        foreach (var cut in cuts)
        {
            var next = new List<(long Start, long End)>();
            foreach (var piece in result)
            {
                if (cut.End <= piece.Start || cut.Start >= piece.End)
                {
                    next.Add(piece);
                    continue;
                }
                // A cut inside a piece splits it in two; a cut covering the piece removes it.
                if (cut.Start > piece.Start)
                {
                    next.Add((piece.Start, cut.Start));
                }
                if (cut.End < piece.End)
                {
                    next.Add((cut.End, piece.End));
                }
            }
            result = next;
        }
        return result;
    }

    /// <summary>
    /// Types "B" and "R" share one label, so "B","N","R" on one day gives "휴식/중식"; any other type,
    /// null included, is labelled "휴업".
    /// </summary>
    private static string BreakLabel(string type) => type switch
    {
        "B" or "R" => "휴식",
        "N" => "중식",
        "E" => "석식",
        _ => "휴업",
    };

    /// <summary>
    /// Holds one day's cut ranges and break types, filled in break order.
    /// </summary>
    private sealed class DayBreaks
    {
        public List<(long Start, long End)> Cuts { get; } = new();

        public List<string> Types { get; } = new();
    }
}
