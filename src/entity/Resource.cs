/*
 * Models a plant resource whose timeline is interrupted by non-working breaks, and converts
 * between wall-clock times and working minutes on that timeline. Breaks live in
 * NonWorkingIntervals, where entries flagged Removed stay in the list. The time calculations
 * (GetDuration, both CalcEndTime overloads, CalcStartTime, GetStartTime and FindNonWorkingSpanAt)
 * read only the entries from GetActiveNonWorkingIntervals. AddWorkTime and AddBreakTime rewrite
 * the list by cutting breaks around a working window and then merging breaks back in.
 * WorkBreakType and ForbidBreakType decide, per break type, whether a break stretches or clamps a
 * computed time. Setup tables added through AddSetupTable supply the changeover time between two
 * activities.
 */
using SyncPlanLite.util;
using System;
using System.Collections.Generic;
using System.Linq;
using DebugUtil = SyncPlanLite.util.DebugUtil;

namespace SyncPlanLite.entity
{
    [Serializable]
    public class Resource : PersistableObject, IEquatable<Resource>
    {
        public long Id { get; set; }
        public string PlantCode { get; set; } = string.Empty;
        public string ResourceCode { get; set; } = string.Empty;
        public string ResourceName { get; set; }
        public string DivisionCode { get; set; } = string.Empty;
        public string ResourceType { get; set; } = string.Empty;
        public string DivisionName { get; set; }
        public string ResourceModel { get; set; }
        public int DisplayOrder { get; set; }
        public decimal CapaFactor { get; set; }
        public string Status { get; set; }
        public bool InScope { get; set; }
        public int Quantity { get; set; }
        public bool IsBreakable { get; set; }
        /// <summary>
        /// Semicolon-separated list of break types; ContainsWorkBreakType matches a break's
        /// BreakType exactly against each entry, so an empty or whitespace value matches nothing.
        /// </summary>
        public string WorkBreakType { get; set; } = string.Empty;
        /// <summary>
        /// Semicolon-separated list matched the same way by ContainsForbidBreakType.
        /// </summary>
        public string ForbidBreakType { get; set; } = string.Empty;
        public string ResAttr01 { get; set; }
        public string ResAttr02 { get; set; }
        public string ResAttr03 { get; set; }
        public string ResAttr04 { get; set; }
        public string ResAttr05 { get; set; }
        public string ResAttr06 { get; set; }
        public string ResAttr07 { get; set; }
        public string ResAttr08 { get; set; }
        public string ResAttr09 { get; set; }
        public string ResAttr10 { get; set; }
        public bool IsVisible { get; set; }
        public bool IsAccessible { get; set; }
        public string Segment { get; set; } = string.Empty;
        public bool IsEditable { get; set; }
        public bool Display { get; set; }
        public DateTime EffectiveDate { get; set; }
        public bool NoAutoPlan { get; set; }
        /// <summary>
        /// Text form of NoAutoPlan that UpdateNoAutoPlan keeps in step: "O" when set and "X" when
        /// clear, so the default "X" agrees with the default false.
        /// </summary>
        public string NoAutoPlanDisplay { get; set; } = "X";
        /// <summary>
        /// Holds every break, including those flagged Removed; AddWorkTime assigns a new list here,
        /// so a reference taken to the old list no longer tracks the resource.
        /// </summary>
        public List<ResourceBreak> NonWorkingIntervals { get; set; } = new List<ResourceBreak>();
        /// <summary>
        /// Private, so it is filled only through AddSetupTable and emptied by ClearElements;
        /// Clone's memberwise copy leaves the clone holding this same list object.
        /// </summary>
        private List<SetupTable> SetupTableList = new List<SetupTable>();

        public Resource()
        {            
        }

        /// <summary>
        /// Skips a break whose start and end both equal an existing entry's, even one flagged
        /// Removed, so re-adding a removed break leaves it removed and keeps the existing entry's
        /// id and type.
        /// </summary>
        public void AddNonWorkingInterval(long id, DateTime start, DateTime end, string breakType = "Rest", bool added = false)
        {
            if (NonWorkingIntervals.FirstOrDefault(i => i.StartTime == start && i.EndTime == end) != null)
            {
                return;
            }
            NonWorkingIntervals.Add(new ResourceBreak(id, PlantCode, ResourceCode, start, end, breakType, added));
        }

        public void AddSetupTable(SetupTable table)
        {
            SetupTableList.Add(table);
        }

        /// <summary>
        /// Working minutes between from and to: the wall-clock span minus each active break clipped
        /// to the window. Example: 08:00 to 12:00 with a 10:00–10:30 break gives 240 − 30 = 210; a
        /// reversed or zero-length range gives 0.
        /// </summary>
        public double GetDuration(DateTime from, DateTime to)
        {
            DebugUtil.TraceActivity($"resourceCode = {ResourceCode}, from = {from}, to = {to}");
            if (from.CompareTo(to) >= 0)
            {
                return 0;
            }
            TimeSpan baseTimeSpan = to.Subtract(from);
            double baseDuration = baseTimeSpan.TotalMinutes;
            List<ResourceBreak> intervalList = GetActiveNonWorkingIntervals();
            if (intervalList.Count == 0)
            {
                DebugUtil.TraceActivity($"GetDuration() returning {baseDuration}..");
                return baseDuration;
            }

            double betweenDuration = 0;
            foreach (ResourceBreak rb in intervalList)
            {
                // A break counts only if it ends after from and starts before to, so a break that
                // merely touches either end contributes nothing.
                if ( //        |....from....START....to...END.....|
                    rb.EndTime.CompareTo(from) > 0 && // from_____START________END
                    rb.StartTime.CompareTo(to) < 0 // START________END_____to
                )
                {
                    // Clip the break to the window; for example, a 07:30–08:30 break against from
                    // 08:00 counts only 30 minutes.
                    DateTime start = rb.StartTime.CompareTo(from) < 0 ? from : rb.StartTime;
                    DateTime end = rb.EndTime.CompareTo(to) > 0 ? to : rb.EndTime;

                    baseTimeSpan = end.Subtract(start);
                    betweenDuration += baseTimeSpan.TotalMinutes;
                }
            }
            DebugUtil.TraceActivity($"GetDuration() returning {baseDuration - betweenDuration}..");
            return baseDuration - betweenDuration;
        }

        /// <summary>
        /// Finds when an operation of time working minutes that starts at from finishes. It starts
        /// at from + time and pushes to later by each overlapping active break, taken in start
        /// order. Because to grows, later breaks can then overlap and extend it again. A break
        /// wholly before from or wholly after to, or one starting exactly at to (whatever the
        /// sptType), returns the current to at once and skips the remaining breaks.
        /// </summary>
        public DateTime CalcEndTime(DateTime from, double time, SptType sptType, string sptModel) {
            DateTime to = from.AddMinutes(time);
            List<ResourceBreak> nonWorkingIntervals = GetActiveNonWorkingIntervals();

            if (nonWorkingIntervals.Count == 0)
            {
                return to;
            }

            // Keeps breaks that end or start at or after from; sorting by start lets each
            // extension of to be tested against the next break in turn.
            var list = nonWorkingIntervals.Where(i => i.EndTime >= from || i.StartTime >= from).OrderBy(i => i.StartTime);

            foreach (ResourceBreak rb in list)
            {
                double internalInterval;

                if (TimePeriodUtil.Overlap(from, to, rb))
                {   
                    if (IsBeforeStartTimeAndEndTime(from, rb) || //               |______________|
                        IsAfterStartTimeAndEndTime(to, rb) || //         |______________|
                        IsEqualStartTime(to, rb) && sptType == SptType.Teardown //  |______________|
                        ) 
                    {
                        return to; 
                    }
                    else
                    {
                        if (IsEqualStartTime(to, rb)) 
                        { 
                            return to; 
                        }
                    }

                    // Full break length to add. Example: time 60 from 08:00 gives to 09:00; an
                    // 08:30–09:00 break then pushes it to 09:30.
                    TimeSpan internalTime = rb.EndTime - rb.StartTime;
                    internalInterval = internalTime.TotalMinutes;
                    // Breaks whose type is listed in WorkBreakType or ForbidBreakType do not
                    // extend to.
                    if (!ContainsWorkBreakType(rb.BreakType) && !ContainsForbidBreakType(rb.BreakType))
                    {
                        // When the break began before from, only the part after from is added; for
                        // example, from 08:15 inside an 08:00–08:30 break adds 15 minutes, not 30.
                        if (from.CompareTo(rb.StartTime) > 0)
                        {
                            internalTime = rb.EndTime - from;
                            internalInterval = internalTime.TotalMinutes;
                        }

                        to = to.AddMinutes(internalInterval);
                    }
                }
            }
            DebugUtil.TraceActivity($"CalcEndTime {ResourceCode} + ( {from.ToString("yyyy-MM-dd HH:mm")} ) = {time} ..");
            return to;
        }

        /// <summary>
        /// Moves an end time that falls inside an active break to that break's end, taking breaks
        /// with start &lt;= endTime &lt;= end in start order. An end lying exactly on a break's
        /// start is returned unchanged whatever the sptType. Breaks of a work or forbid type leave
        /// the end where it is.
        /// </summary>
        public DateTime CalcEndTime(DateTime endTime, SptType sptType)
        {
            List<ResourceBreak> nonWorkingIntervals = GetActiveNonWorkingIntervals();

            if (nonWorkingIntervals.Count == 0)
            {
                return endTime;
            }

            // The filter below captures this copy, so moving endTime inside the loop does not
            // change which breaks are enumerated; the trace at the end logs this original value as
            // time.
            DateTime time = endTime;
            var list = nonWorkingIntervals
                .Where(i => i.StartTime <= time && i.EndTime >= time)
                .OrderBy(i => i.StartTime);

            foreach (ResourceBreak rb in list)
            {
                if (IsAfterStartTimeAndEndTime(endTime, rb) ||
                    IsEqualStartTime(endTime, rb) && sptType == SptType.Teardown)
                {
                    return endTime;
                }
                else
                {
                    if (IsEqualStartTime(endTime, rb))
                    {
                        return endTime;
                    }
                }
                if (!ContainsWorkBreakType(rb.BreakType) && !ContainsForbidBreakType(rb.BreakType))
                {
                    endTime = rb.EndTime;
                }
            }
            DebugUtil.TraceActivity($"CalcEndTime {ResourceCode} + ( {endTime.ToString("yyyy-MM-dd HH:mm")} ) = {time} ..");
            return endTime;
        }

        
        /// <summary>
        /// True only when the break starts at exactly this instant.
        /// </summary>
        private static bool IsEqualStartTime(DateTime to, ResourceBreak resourceBreak)
        {
            return resourceBreak.StartTime.CompareTo(to) == 0;
        }

        /// <summary>
        /// True when both the break's start and its end are strictly after the instant.
        /// </summary>
        private static bool IsAfterStartTimeAndEndTime(DateTime to, ResourceBreak resourceBreak)
        {
            if (resourceBreak.StartTime.CompareTo(to) > 0)
            {
                return resourceBreak.EndTime.CompareTo(to) > 0;
            }
            return false;
        }

        /// <summary>
        /// True when both start and end are strictly before the instant; a break ending exactly at
        /// it does not count as before.
        /// </summary>
        private static bool IsBeforeStartTimeAndEndTime(DateTime from, ResourceBreak resourceBreak)
        {
            if (resourceBreak.StartTime.CompareTo(from) < 0)
            {
                return resourceBreak.EndTime.CompareTo(from) < 0;
            }
            return false;
        }

        /// <summary>
        /// Works backward from to. Start begins at to − duration; then each active break that
        /// starts before to is taken latest end first. An overlapping break either moves start
        /// earlier by its full length or clamps start to its end. Clamping happens for a
        /// non-breakable resource, for a forbid-type break, and for a work-type break that contains
        /// start. Other work-type breaks change nothing. The result is never earlier than minDate.
        /// </summary>
        public DateTime CalcStartTime(DateTime minDate, DateTime to, double duration)
        {            
            // Example: to 12:00 and duration 60 give 11:00; on a breakable resource a plain
            // 11:30–11:45 break then moves start to 10:45.
            DateTime start = to.AddMinutes(-duration);
            List<ResourceBreak> nonWorkingIntervals = GetActiveNonWorkingIntervals();

            if (nonWorkingIntervals.Count == 0)
            {
                return start;
            }

            // Descending end order walks back from the latest break, so once start has moved
            // earlier, an earlier break can still overlap and widen the span again.
            var list = nonWorkingIntervals.Where(i => i.StartTime.CompareTo(to) < 0)
                .OrderByDescending(i => i.EndTime)
                .ToList();
                
            foreach (ResourceBreak rb in list) 
            {
                double internalInterval;
                
                if (TimePeriodUtil.Overlap(start, to, rb))
                {
                    // An exception on one break is logged with the inputs, and the loop continues
                    // with the next break; start keeps the value it had before that break.
                    try
                    {
                        if (!IsBreakable || ContainsForbidBreakType(rb.BreakType) ||
                            (ContainsWorkBreakType(rb.BreakType) && TimePeriodUtil.HasInside(rb, start)))
                        {
                            start = rb.EndTime;
                        }
                        else if (!ContainsWorkBreakType(rb.BreakType))
                        {
                            TimeSpan internalTime = rb.EndTime - rb.StartTime;
                            internalInterval = internalTime.TotalMinutes;
                            start = start.AddMinutes(-internalInterval);
                        }
                    }
                    catch (Exception e)
                    {
                        var logger = NLog.LogManager.GetCurrentClassLogger();
                        logger.Error($"CalcStartTime ERROR {e}");
                        logger.Error($"{ResourceCode} {minDate}, {to}, {duration}");
                        logger.Error($"Interval Start: {rb.StartTime} End: {rb.EndTime}");
                    }
                }
            }
            if (minDate.CompareTo(start) >= 0)
            {
                start = minDate;
            }
            DebugUtil.TraceActivity($"CalcStartTime {ResourceCode} + ( {to.ToString("yyyy-MM-dd HH:mm")} ) = {duration} ..");
            return start;
        }
                
        /// <summary>
        /// Takes the largest, not the sum, over all setup tables of the time to change from
        /// fromAct's value to toAct's value for that table's setup type. Example: tables giving 5
        /// and 12 yield 12. With no tables the result is 0, and a table returning a negative value
        /// cannot bring it below 0.
        /// </summary>
        public int GetSetupTime(Activity fromAct, Activity toAct)
        {           
            int setupTime = 0;
            foreach (SetupTable table in SetupTableList)
            {
                string setupType = table.GetSetupType();
                string fromSetupValue = fromAct.GetSetupTypeValue(setupType);
                string toSetupValue = toAct.GetSetupTypeValue(setupType);

                int time = table.GetSetupTime(fromSetupValue,  toSetupValue);
                setupTime = time > setupTime ? time : setupTime;
            }
            return setupTime;
        }

        /// <summary>
        /// Pushes a proposed start out of breaks. If TimePeriodUtil.HasInside places oldStartTime
        /// inside the earliest qualifying break, the start moves to that break's end. It then moves
        /// to the end of each following break that begins exactly where the previous one ended.
        /// Example: 10:10 with breaks 10:00–10:30 and 10:30–11:00 gives 11:00. A non-breakable
        /// resource gets oldStartTime back unchanged.
        /// </summary>
        public DateTime GetStartTime(DateTime oldStartTime)
        {
            List<ResourceBreak> nonWorkingIntervals = GetActiveNonWorkingIntervals();

            if (nonWorkingIntervals.Count == 0)
            {
                return oldStartTime;
            }

            DateTime newStartTime = oldStartTime;
            var list = nonWorkingIntervals.Where(c => {                 
                // Only breaks around or after oldStartTime qualify, and forbid-type breaks are
                // excluded, so they are never stepped over here.
                if ((TimePeriodUtil.HasInside(c, oldStartTime) || oldStartTime <= c.StartTime) && this.IsBreakable) {
                    return !ContainsForbidBreakType(c.BreakType);                    
                }
                return false;
            }).OrderBy(c => c.StartTime).ToList();

            ResourceBreak preRb = null;
            foreach (var rb in list)
            {
                if (preRb != null)
                {
                    if (rb.StartTime == preRb.EndTime && 
                        TimePeriodUtil.HasInside(preRb.StartTime, rb.EndTime, oldStartTime))
                    {
                        newStartTime = rb.EndTime;
                        preRb = rb;
                        continue;
                    }
                    // The first gap between breaks ends the walk; breaks beyond it do not move the
                    // start.
                    break;
                }
                else if(TimePeriodUtil.HasInside(rb, oldStartTime))
                {
                    newStartTime = rb.EndTime;
                    preRb = rb;
                    continue;
                }
                else
                {
                    break;
                }
            }
            return newStartTime;            
        }

        /// <summary>
        /// Same filter as GetActiveNonWorkingIntervals: a new list of the entries not flagged
        /// Removed.
        /// </summary>
        public List<ResourceBreak> GetNonWorkingInterval()
        {
            return NonWorkingIntervals.Where(i => !i.Removed).ToList();
        }

        /// <summary>
        /// Matches the whole break type against each entry split on ";" with no trimming; for
        /// example, "Rest;Meal" matches "Meal" but not "Me" or " Meal".
        /// </summary>
        private bool ContainsForbidBreakType(string breakType)
        {
            if (string.IsNullOrWhiteSpace(ForbidBreakType))
            {
                return false;
            }
            return ForbidBreakType.Split(";").Contains(breakType);
        }

        private bool ContainsWorkBreakType(string breakType)
        {
            if (string.IsNullOrWhiteSpace(WorkBreakType))
            {
                return false;
            }            
            return WorkBreakType.Split(";").Contains(breakType);
        }
        
        /// <summary>
        /// Opens a working window by replacing each break with the pieces that
        /// ResourceBreak.Exclude returns. Parts outside the window are kept, a break lying wholly
        /// inside the window stays in the list flagged Removed, and a break that surrounds the
        /// window is split in two. The result is a new list object assigned to NonWorkingIntervals.
        /// </summary>
        public void AddWorkTime(DateTime workStart, DateTime workEnd)
        {
            List<ResourceBreak> tmpRbList = new List<ResourceBreak>(NonWorkingIntervals);            
            List<ResourceBreak> list = new List<ResourceBreak>();            
            foreach (ResourceBreak rb in tmpRbList)
            {
                list.AddRange(rb.Exclude(workStart, workEnd));
            }
            NonWorkingIntervals = list;            
        }

        /// <summary>
        /// First clears [start, end] with AddWorkTime, then merges each given break into the list.
        /// An entry with the same start and end is tried first, then one with the same start, then
        /// one with the same end; the match is revived and reshaped to fit. The given object itself
        /// is added only when nothing matches. Example: clearing 08:00–17:00 flags an inner
        /// 12:00–13:00 break Removed, and passing 12:00–13:00 then clears that flag instead of
        /// adding a duplicate.
        /// </summary>
        public void AddBreakTime(List<ResourceBreak> resourceBreaks, DateTime start, DateTime end)
        {
            AddWorkTime(start, end);
            foreach (ResourceBreak rb in resourceBreaks)
            {
                ResourceBreak breakTime = NonWorkingIntervals.FirstOrDefault(i => i.StartTime == rb.StartTime && i.EndTime == rb.EndTime);

                if (breakTime != null)
                {
                    breakTime.Removed = false;
                    continue;
                }

                // Matching by start alone reshapes the first entry that starts there, giving it
                // the new end and setting its Updated flag.
                ResourceBreak breakStart = NonWorkingIntervals.FirstOrDefault(i => i.StartTime == rb.StartTime);

                if (breakStart != null)
                {
                    breakStart.UpdateEndTime(rb.EndTime);
                    breakStart.Removed = false;
                    continue;
                }

                ResourceBreak breakEnd = NonWorkingIntervals.FirstOrDefault(i => i.EndTime == rb.EndTime);

                if (breakEnd != null)
                {
                    breakEnd.UpdateStartTime(rb.StartTime);
                    breakEnd.Removed = false;
                    continue;
                }

                this.NonWorkingIntervals.Add(rb);
            }
        }

        /// <summary>
        /// Each setup table clears its own contents before the list is emptied; the break list is
        /// cleared in place, so anyone holding it also sees it empty.
        /// </summary>
        public void ClearElements()
        {
            NonWorkingIntervals.Clear();
            SetupTableList.ForEach(s => { s.ClearElement(); });
            SetupTableList.Clear();
        }

        /// <summary>
        /// Sets the Updated flag together with the new quantity.
        /// </summary>
        public void UpdateQuantity(int quantity)
        {
            Quantity = quantity;
            Updated = true;
        }

        /// <summary>
        /// Toggles rather than sets, so two calls restore the original value; the display text
        /// follows, showing "O" for true and "X" for false.
        /// </summary>
        public void UpdateNoAutoPlan()
        {
            NoAutoPlan = !NoAutoPlan;
            NoAutoPlanDisplay = NoAutoPlan ? "O" : "X";
            Updated = true;
        }

        /// <summary>
        /// Returns a new list on each call; adding to or removing from it does not reach
        /// NonWorkingIntervals, though the break objects are the same.
        /// </summary>
        public List<ResourceBreak> GetActiveNonWorkingIntervals()
        {
            return NonWorkingIntervals.Where(i => !i.Removed).ToList();
        }

        /// <summary>
        /// Copies every field, then replaces the break list with per-break clones, so edits to the
        /// clone's breaks leave the original's alone; the setup table list is still the same
        /// object.
        /// </summary>
        public object Clone()
        {
            Resource clone = (Resource)this.MemberwiseClone();
            clone.NonWorkingIntervals = NonWorkingIntervals.ConvertAll(a => a.Clone());
            return clone;
        }

        /// <summary>
        /// Compares identity and attribute fields, but for breaks and setup tables only their
        /// counts, not their contents. Two resources with equal fields and three breaks each at
        /// different times compare equal. Fields such as PlantCode, ResourceName, Status and
        /// EffectiveDate take no part.
        /// </summary>
        public bool Equals(Resource other)
        {
            if (other == null)
            {
                return false;
            }

            return other.Id == Id &&
                other.ResourceCode == ResourceCode &&
                other.DivisionCode == DivisionCode &&
                other.ResourceType == ResourceType &&
                other.ResourceModel == ResourceModel &&
                other.DisplayOrder == DisplayOrder &&
                other.CapaFactor == CapaFactor &&
                other.InScope == InScope &&
                other.Quantity == Quantity &&
                other.IsBreakable == IsBreakable &&
                other.WorkBreakType == WorkBreakType &&
                other.ForbidBreakType == ForbidBreakType &&
                other.ResAttr01 == ResAttr01 &&
                other.ResAttr02 == ResAttr02 &&
                other.ResAttr03 == ResAttr03 &&
                other.ResAttr04 == ResAttr04 &&
                other.ResAttr05 == ResAttr05 &&
                other.ResAttr06 == ResAttr06 &&
                other.ResAttr07 == ResAttr07 &&
                other.ResAttr08 == ResAttr08 &&
                other.ResAttr09 == ResAttr09 &&
                other.ResAttr10 == ResAttr10 &&
                other.IsVisible == IsVisible &&
                other.IsAccessible == IsAccessible &&
                other.NonWorkingIntervals.Count == NonWorkingIntervals.Count &&
                other.SetupTableList.Count == SetupTableList.Count;
        }

        /// <summary>
        /// Null or any object that is not a Resource yields false through the typed overload.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as Resource);

        /// <summary>
        /// Hashes a value tuple of the listed fields; the break and setup lists take no part.
        /// </summary>
        public override int GetHashCode()
        {
            return (Id, PlantCode, ResourceCode, ResourceName, DivisionCode, ResourceType, ResourceModel, DisplayOrder,
                CapaFactor, InScope, Quantity, IsBreakable, WorkBreakType, ForbidBreakType, ResAttr01, ResAttr02, ResAttr03, ResAttr04, ResAttr05, ResAttr06, ResAttr07, ResAttr08,
                ResAttr09, ResAttr10, IsVisible, IsAccessible).GetHashCode();
        }

        /// <summary>
        /// Null is stored as an empty string.
        /// </summary>
        public void SetDivisionName(string divisionName)
        {            
            DivisionName = divisionName ?? string.Empty;            
        }

        /// <summary>
        /// Matches by Id alone and flags the stored break Removed instead of deleting it, so it
        /// drops out of time calculations but stays in the list. An unknown Id does nothing. Pieces
        /// split off by Exclude carry Id −1, so the first of them is the one matched.
        /// </summary>
        public void RemoveNonWorkingInterval(ResourceBreak rb)
        {    
            ResourceBreak _rb = NonWorkingIntervals.FirstOrDefault(a => a.Id == rb.Id);
            if (_rb != null)
            {
                _rb.Removed = true;
            }
        }

        /// <summary>
        /// Copies only the times onto the stored break with the same Id, setting Updated directly;
        /// BreakType and Removed keep their stored values, and an unknown Id does nothing.
        /// </summary>
        public void UpdateNonWorkingInterval(ResourceBreak rb)
        {
            ResourceBreak _rb = NonWorkingIntervals.FirstOrDefault(a => a.Id == rb.Id);
            if (_rb != null)
            {
                _rb.StartTime = rb.StartTime;
                _rb.EndTime = rb.EndTime;
                _rb.Updated = true;
            }
        }

        /// <summary>
        /// The non-working span that contains the time (start inclusive, end exclusive), with
        /// overlapping or touching breaks joined into one span; null in working time.
        /// </summary>
        public (DateTime Start, DateTime End)? FindNonWorkingSpanAt(DateTime time)
        {
            var intervals = GetActiveNonWorkingIntervals().OrderBy(i => i.StartTime).ToList();
            // The earliest containing break by start order is the seed; a time equal to a break's
            // end is not inside it.
            var hit = intervals.FirstOrDefault(i => i.StartTime <= time && time < i.EndTime);
            if (hit == null)
            {
                return null;
            }

            var start = hit.StartTime;
            var end = hit.EndTime;
            bool grown;
            // Repeats full passes until nothing grows, because widening the span can bring in
            // breaks an earlier pass skipped. Example: breaks 08:30–09:00, 09:00–10:00 and
            // 10:00–11:00 with time 10:15 seed 10:00–11:00, grow to 09:00–11:00, and reach
            // 08:30–11:00 on the second pass.
            do
            {
                grown = false;
                foreach (var i in intervals)
                {
                    // Inclusive comparisons make touching breaks join; the last clause ignores
                    // breaks already within the span, which lets the passes stop.
                    if (i.StartTime <= end && i.EndTime >= start && (i.StartTime < start || i.EndTime > end))
                    {
                        start = i.StartTime < start ? i.StartTime : start;
                        end = i.EndTime > end ? i.EndTime : end;
                        grown = true;
                    }
                }
            }
            while (grown);
            return (start, end);
        }
    }

}
