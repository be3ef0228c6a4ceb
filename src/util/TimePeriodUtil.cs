/*
 * Compares time periods given either as start/end DateTime pairs or as PersistableDateRange
 * values, and treats both ends of every period as inclusive. HasInside and IsSame are plain
 * comparisons, and their overloads forward between the pair form and the range form. Overlap wraps
 * loose times in PersistableDateRange and asks GetRelation for a PeriodRelation. Periods that
 * share only a boundary instant count as not overlapping. GetRelation first lets GetPeriodRelation
 * settle the disjoint, identical and touching cases, and only then sorts out enclosure,
 * containment and partial overlap.
 */
using System;
using SyncPlanLite.entity;

namespace SyncPlanLite.util
{
    public static class TimePeriodUtil
    {
        /// <summary>
        /// 기간이 대상 기간을 완전히 포함하는지 여부를 반환합니다(양 끝 포함).
        /// </summary>
        public static bool HasInside(DateTime start, DateTime end, DateTime targetStart, DateTime targetEnd)
        {
            // Both ends are inclusive, so 08:00–18:00 contains 08:00–18:00 itself as well as
            // 08:00–12:00.
            return start <= targetStart && end >= targetEnd;
        }

        /// <summary>
        /// 기간에 시점이 포괄(양 끝 포함) 되는지 여부를 반환합니다.
        /// </summary>
        public static bool HasInside(DateTime rangeStart, DateTime rangeEnd, DateTime targetStart)
        {
            // The point may equal either bound; for example, 18:00 is inside 08:00–18:00.
            return rangeStart <= targetStart && rangeEnd >= targetStart;
        }

        public static bool HasInside(PersistableDateRange dateRange, DateTime targetStart)
        {
            return dateRange.StartTime <= targetStart && dateRange.EndTime >= targetStart;
        }

        public static bool HasInside(PersistableDateRange dateRange, DateTime start, DateTime end)
        {
            return HasInside(dateRange.StartTime, dateRange.EndTime, start, end);
        }

        public static bool HasInside(DateTime start, DateTime end, PersistableDateRange dateRange)
        {
            return HasInside(start, end, dateRange.StartTime, dateRange.EndTime);
        }

        /// <summary>
        /// 한 기간이 다른 기간을 완전히 포함하는지 여부를 반환합니다(경계 동일 포함).
        /// </summary>
        public static bool HasInside(PersistableDateRange dateRange, PersistableDateRange targetPersistableDateRange)
        {
            return HasInside(dateRange.StartTime, dateRange.EndTime,
                targetPersistableDateRange.StartTime, targetPersistableDateRange.EndTime);
        }

        public static bool Overlap(DateTime start, DateTime end, DateTime targetStart, DateTime targetEnd)
        {
            return Overlap(new PersistableDateRange(start, end), new PersistableDateRange(targetStart, targetEnd));
        }

        public static bool Overlap(PersistableDateRange dateRange, DateTime targetStart, DateTime targetEnd)
        {
            return Overlap(dateRange, new PersistableDateRange(targetStart, targetEnd));
        }

        public static bool Overlap(DateTime start, DateTime end, PersistableDateRange targetRange)
        {
            return Overlap(new PersistableDateRange(start, end), targetRange);
        }

        /// <summary>
        /// Any relation in which the periods share more than one boundary instant counts as
        /// overlap. For example, 08:00–09:00 against 09:00–10:00 gives EndTouching and returns
        /// false, while 08:00–09:00 against 08:30–10:00 gives EndInside and returns true.
        /// </summary>
        public static bool Overlap(PersistableDateRange dateRange, PersistableDateRange targetRange)
        {
            var relation = GetRelation(dateRange, targetRange);
            return relation switch
            {
                PeriodRelation.None => false,
                PeriodRelation.StartTouching => false,
                PeriodRelation.EndTouching => false,
                PeriodRelation.Before => false,
                PeriodRelation.After => false,
                _ => true
            };
        }

        /// <summary>
        /// The enclosure and containment checks below rely on GetPeriodRelation having already
        /// removed disjoint, identical and touching pairs, so they only see periods that share more
        /// than one instant.
        /// </summary>
        private static PeriodRelation GetRelation(PersistableDateRange dateRange, PersistableDateRange targetRange)
        {
            if (GetPeriodRelation(dateRange, targetRange, out var periodRelation))
            {
                return periodRelation;
            }

            // dateRange encloses targetRange; a shared start is reported before a shared end is
            // checked.
            if (HasInside(dateRange, targetRange))
            {
                if (targetRange.StartTime == dateRange.StartTime) return PeriodRelation.EnclosingStartTouching;
                return targetRange.EndTime == dateRange.EndTime ? PeriodRelation.EnclosingEndTouching : PeriodRelation.Enclosing;
            }

            // Each flag tells whether targetRange contains the matching endpoint of dateRange.
            var hasTargetStart = HasInside(targetRange, dateRange.StartTime);
            var hasTargetEnd = HasInside(targetRange, dateRange.EndTime);

            if (hasTargetStart && hasTargetEnd)
            {
                if (targetRange.StartTime == dateRange.StartTime) return PeriodRelation.InsideStartTouching;
                return targetRange.EndTime == dateRange.EndTime ? PeriodRelation.InsideEndTouching : PeriodRelation.Inside;
            }

            // Only one endpoint of dateRange lies in targetRange, so the periods overlap
            // partially.
            if (hasTargetStart) return PeriodRelation.StartInside;
            if (hasTargetEnd) return PeriodRelation.EndInside;

            // If no case matched, the message carries both periods as text.
            throw new InvalidOperationException($"invalid period relation of '{dateRange}' and '{targetRange}'");
        }

        private static bool GetPeriodRelation(PersistableDateRange dateRange, PersistableDateRange targetRange, out PeriodRelation periodRelation)
        {
            // After and Before use strict comparisons, so equal boundaries fall through to the
            // touching cases below.
            if (targetRange.EndTime < dateRange.StartTime)
            {
                periodRelation = PeriodRelation.After;
                return true;
            }

            if (targetRange.StartTime > dateRange.EndTime)
            {
                periodRelation = PeriodRelation.Before;
                return true;
            }

            // This runs before the touching tests, so a zero-length period compared with itself,
            // such as 08:00–08:00, becomes ExactMatch and counts as overlapping.
            if (targetRange.StartTime == dateRange.StartTime && targetRange.EndTime == dateRange.EndTime)
            {
                periodRelation = PeriodRelation.ExactMatch;
                return true;
            }

            // A zero-length target at dateRange's start, such as 08:00–08:00 against 08:00–09:00,
            // lands here as StartTouching and so does not overlap.
            if (targetRange.EndTime == dateRange.StartTime)
            {
                periodRelation = PeriodRelation.StartTouching;
                return true;
            }

            if (targetRange.StartTime == dateRange.EndTime)
            {
                periodRelation = PeriodRelation.EndTouching;
                return true;
            }

            periodRelation = PeriodRelation.None;
            return false;
        }

        /// <summary>
        /// Both bounds must be exactly equal, with no tolerance.
        /// </summary>
        public static bool IsSame(DateTime start, DateTime end, DateTime targetStart, DateTime targetEnd)
        {
            return start == targetStart && end == targetEnd;
        }

        public static bool IsSame(PersistableDateRange dateRange, DateTime targetStart, DateTime targetEnd)
        {
            return IsSame(dateRange.StartTime, dateRange.EndTime, targetStart, targetEnd);
        }

        public static bool IsSame(PersistableDateRange dateRange, PersistableDateRange targetRange)
        {
            return IsSame(dateRange.StartTime, dateRange.EndTime, targetRange.StartTime, targetRange.EndTime);
        }
    }
}
