using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Change log of the schedule: one row per user change of an operation schedule (C, U, D).
    /// </summary>
    public class SPT_OPERATION_SCHEDULE
    {
        public long ID { get; set; }

        public long OPERATION_SCHEDULE_ID { get; set; }

        [Required]
        [StringLength(10)]
        public string CHANGE_TYPE { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        public string CHANGED_BY { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        public string CHANGED_FROM { get; set; } = string.Empty;

        [StringLength(255)]
        public string? CHANGE_REASON { get; set; }

        [StringLength(40)]
        public string? USER_ID { get; set; }

        public DateTime CREATED_AT { get; set; }
    }
}
