using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Daily work pattern of a resource on a date for a calendar preset, shared by the scenarios of a
    /// segment. "*" as RESOURCE_CODE (and DIVISION_CODE) gives the division (plant) default.
    /// </summary>
    public class SPS_WORK_CALENDAR
    {
        public long ID { get; set; }

        [StringLength(40)]
        public string? SOURCE_ID { get; set; }

        [StringLength(100)]
        public string? PRESET_NAME { get; set; }

        [StringLength(40)]
        public string? SEGMENT { get; set; }

        [StringLength(40)]
        public string? PLANT_CODE { get; set; }

        [StringLength(100)]
        public string? DIVISION_CODE { get; set; }

        [StringLength(100)]
        public string? RESOURCE_CODE { get; set; }

        public DateTime? WORK_DATE { get; set; }

        [StringLength(100)]
        public string? DAILY_WORK_PATTERN { get; set; }

        public decimal RESOURCE_QUANTITY { get; set; }

        public decimal CAPA_FACTOR { get; set; }

        [StringLength(40)]
        public string? CREATOR { get; set; }

        public DateTime? CREATED_AT { get; set; }

        [StringLength(40)]
        public string? UPDATER { get; set; }

        public DateTime? UPDATED_AT { get; set; }
    }
}
