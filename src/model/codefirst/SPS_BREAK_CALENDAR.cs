/*
 * Code-first entity for one break on a resource, shared across the scenarios of a segment rather
 * than a scenario version. Of turns a plan-side BreakCalendar into a new row, converting its times
 * to UTC when a converter is given and stamping creation data.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SyncPlanLite.entity;
using SyncPlanLite.util;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Breaks of a resource shared by the scenarios of a segment (UTC), keyed by their source (SOURCE_ID
    /// "APS" for the planner's own).
    /// </summary>
    public class SPS_BREAK_CALENDAR
    {
        public long ID { get; set; }

        [StringLength(40)]
        public string? SOURCE_ID { get; set; }

        [Required]
        [StringLength(40)]
        public string SEGMENT { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        public string PLANT_CODE { get; set; } = string.Empty;

        [Required]
        [StringLength(100)]
        public string DIVISION_CODE { get; set; } = string.Empty;

        [Required]
        [StringLength(100)]
        public string RESOURCE_CODE { get; set; } = string.Empty;

        [StringLength(40)]
        public string? BREAK_TYPE { get; set; }

        public DateTime START_TIME { get; set; }

        /// <summary>
        /// Nullable, so a break may have no end.
        /// </summary>
        public DateTime? END_TIME { get; set; }

        [StringLength(255)]
        public string? DESCRIPTION { get; set; }

        [StringLength(40)]
        public string? CREATOR { get; set; }

        /// <summary>
        /// Of fills CREATOR and CREATED_AT but leaves UPDATER and UPDATED_AT null, and ID at 0.
        /// </summary>
        public DateTime? CREATED_AT { get; set; }

        [StringLength(40)]
        public string? UPDATER { get; set; }

        public DateTime? UPDATED_AT { get; set; }

        /// <summary>
        /// A new row from a break of the plan, stamped with the user and the current UTC time.
        /// </summary>
        public static SPS_BREAK_CALENDAR Of(ProxySyncArgs syncArgs, BreakCalendar breakCalendar, TimeConvert? timeConvert, string sourceId)
        {
            // START_TIME takes the converted time if a converter is given and it yields a value,
            // otherwise the plan's StartTime, otherwise DateTime.MinValue, since the column is not
            // nullable. END_TIME falls back the same way but may end as null. For example, with no
            // converter and a null StartTime, the row starts at DateTime.MinValue.
            return new SPS_BREAK_CALENDAR
            {
                SOURCE_ID = sourceId,
                SEGMENT = breakCalendar.Segment,
                PLANT_CODE = breakCalendar.PlantCode,
                DIVISION_CODE = breakCalendar.DivisionCode,
                RESOURCE_CODE = breakCalendar.ResourceCode,
                BREAK_TYPE = breakCalendar.BreakType,
                START_TIME = timeConvert?.ToUtcDateTime(breakCalendar.StartTime) ?? breakCalendar.StartTime ?? DateTime.MinValue,
                END_TIME = timeConvert?.ToUtcDateTime(breakCalendar.EndTime) ?? breakCalendar.EndTime,
                DESCRIPTION = breakCalendar.Description,
                CREATOR = syncArgs.UserId,
                CREATED_AT = DateTime.UtcNow
            };
        }
    }
}
