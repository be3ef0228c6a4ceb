using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Head count of a division and skill over a time window (UTC), overriding the default QUANTITY of SPP_HUMAN_RESOURCE.
    /// </summary>
    public class SPP_HUMAN_RESOURCE_CAPA
    {
        public long ID { get; set; }

        [Required]
        [StringLength(40)]
        public string SCENARIO_NAME { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        public string SCENARIO_VERSION { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        public string PLANT_CODE { get; set; } = string.Empty;

        [Required]
        [StringLength(100)]
        public string DIVISION_CODE { get; set; } = string.Empty;

        [StringLength(40)]
        public string? SKILL_CODE { get; set; }

        public DateTime START_TIME { get; set; }

        public DateTime END_TIME { get; set; }

        public decimal QUANTITY { get; set; }
    }
}
