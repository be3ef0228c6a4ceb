/*
 * A data-annotated record of planned human capacity for one scenario name and version, plant,
 * division and skill over a start-to-end time window. It holds capacity and used time, a slack
 * percentage, available and used head counts, and planned and opp quantities. Optional audit
 * fields sit at the end.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    public class SPP_HUMAN_CAPA_PLAN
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

        [Required]
        [StringLength(40)]
        public string SKILL_CODE { get; set; } = string.Empty;

        /// <summary>
        /// The type is nullable but marked [Required], so validation rejects a missing start time;
        /// the same holds for END_TIME.
        /// </summary>
        [Required]
        public DateTime? START_TIME { get; set; }

        [Required]
        public DateTime? END_TIME { get; set; }

        [Required]
        public decimal CAPA_TIME { get; set; }

        [Required]
        public decimal USE_TIME { get; set; }

        /// <summary>
        /// Slack is a whole-number percentage, while every other measure here is decimal.
        /// </summary>
        [Required]
        public int SLACK_PERCENT { get; set; }

        [Required]
        public decimal HUMAN_COUNT { get; set; }

        [Required]
        public decimal USE_COUNT { get; set; }

        [Required]
        public decimal PLAN_QUANTITY { get; set; }

        [Required]
        public decimal OPP_QUANTITY { get; set; }

        /// <summary>
        /// Audit fields carry no [Required], so any of them may stay null; creator and updater are
        /// capped at 40 characters.
        /// </summary>
        [StringLength(40)]
        public string? CREATOR { get; set; }
        public DateTime? CREATED_AT { get; set; }
        [StringLength(40)]
        public string? UPDATER { get; set; }
        public DateTime? UPDATED_AT { get; set; }
    }
}
