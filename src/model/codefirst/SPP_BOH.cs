/*
 * Entity Framework code-first entity for one BOH row. Scenario name, version and plant are
 * required, while routing, operation, division, resource and skill are optional. The man counts
 * are decimals, so a phase can need a fractional number of people.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Bill of human resources: the people (division and skill) an operation needs per phase.
    /// </summary>
    public class SPP_BOH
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

        [StringLength(40)]
        public string? ROUTING_CODE { get; set; }

        [StringLength(40)]
        public string? ROUTING_VER { get; set; }

        [StringLength(40)]
        public string? OPERATION_CODE { get; set; }

        [StringLength(100)]
        public string? DIVISION_CODE { get; set; }

        [StringLength(100)]
        public string? RESOURCE_CODE { get; set; }

        [StringLength(40)]
        public string? SKILL_CODE { get; set; }

        /// <summary>
        /// A non-nullable bool, so each row states explicitly whether its time is elastic.
        /// </summary>
        public bool IS_ELASTIC_TIME { get; set; }

        public decimal PREPARE_MAN_CNT { get; set; }

        public decimal PROCESS_MAN_CNT { get; set; }

        public decimal TEARDOWN_MAN_CNT { get; set; }

        public decimal ITEM_QUANTITY { get; set; }
    }
}
