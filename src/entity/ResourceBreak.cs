/*
 * Represents one break on a resource's timeline and cuts it around a working window. Exclude
 * returns what is left of the break outside [workStart, workEnd]: two clones when the window sits
 * strictly inside, one trimmed clone when the window covers one end, the break itself flagged
 * Removed when the window covers it whole, and the break unchanged when the two do not overlap.
 * UpdateStartTime and UpdateEndTime also set Updated.
 */
using System;
using System.Collections.Generic;

namespace SyncPlanLite.entity
{
    [Serializable]
    public class ResourceBreak : PersistableDateRange
    {      
        public long Id { get; set; }
        public string PlantCode { get; set; }
        public string ResourceCode { get; set; } 
        public string BreakType { get; set; }

        public ResourceBreak(long id, string plantCode, string resourceCode, DateTime startTime, DateTime endTime, string breakType, bool added = false)
            : base(startTime, endTime)
        {
            Id = id;
            PlantCode = plantCode;
            ResourceCode = resourceCode;
            BreakType = breakType;
            Added = added;
        }

        public void UpdateStartTime(DateTime start)
        {
            StartTime = start;
            Updated = true;
        }

        public void UpdateEndTime(DateTime end)
        {
            EndTime = end;
            Updated = true;
        }

        /// <summary>
        /// Shallow copy, so a clone keeps this break's Id and flags until they are changed.
        /// </summary>
        public ResourceBreak Clone()
        {
            return (ResourceBreak)this.MemberwiseClone();
        }

        /// <summary>
        /// Example: for a 12:00–14:00 break, window 12:30–13:00 yields 12:00–12:30 with the same Id
        /// and 13:00–14:00 with Id −1 and Added set. Window 11:00–13:00 yields 13:00–14:00, and
        /// window 11:00–15:00 returns this break flagged Removed.
        /// </summary>
        public List<ResourceBreak> Exclude(DateTime workStart, DateTime workEnd)
        {
            List<ResourceBreak> list = new List<ResourceBreak>();
            if (workStart > StartTime && workEnd < EndTime)   //workStart ________ workEnd
            {                                                 //     START // END
                // Both pieces are shallow clones; the second is a new break without a stored row.
                ResourceBreak r1 = this.Clone();
                r1.UpdateEndTime(workStart);
                list.Add(r1);

                ResourceBreak r2 = this.Clone();
                r2.UpdateStartTime(workEnd);
                r2.Id = -1;
                r2.Added = true;
                list.Add(r2);
            }
            else if (workStart <= StartTime && workEnd < EndTime && workEnd > StartTime)// workStart ____ workEnd
            {                                                                           // START //  END
                ResourceBreak r = this.Clone();
                r.UpdateStartTime(workEnd);
                list.Add(r);
            }
            else if (workStart > StartTime && workStart < EndTime && workEnd >= EndTime)// workStart ____ workEnd
            {                                                                           //  START // END
                ResourceBreak r = this.Clone();
                r.UpdateEndTime(workStart);
                list.Add(r);
            }
            else if (workStart <= StartTime && workEnd >= EndTime)  // workStart _______________ workEnd
            {                                                       //    START // END
                Removed = true;
                list.Add(this);
            }
            else
            {
                // Reached when the window ends at or before the break starts or begins at or after
                // it ends, so a window that only touches the break leaves it whole.
                list.Add(this);
            }

            return list; 
        }
    }
}
