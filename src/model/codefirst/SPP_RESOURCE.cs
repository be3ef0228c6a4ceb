/*
 * Holds one resource of a plant within a scenario: its type, capacity figures, cost, display and
 * planning flags, validity dates, break types and ten free attribute slots. Only the scenario,
 * plant, resource code and resource type fields are required. No JSON names are declared, so
 * Newtonsoft writes every property under its upper-case name.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    public class SPP_RESOURCE
    {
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
        public string RESOURCE_CODE { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        public string RESOURCE_TYPE { get; set; } = string.Empty;

        /// <summary>
        /// INOUT_TYPE starts as an empty string although it is not required, whereas DIVISION_CODE
        /// and RESOURCE_MODEL start as null.
        /// </summary>
        [StringLength(10)]
        public string INOUT_TYPE { get; set; } = string.Empty;

        [StringLength(100)]
        public string DIVISION_CODE { get; set; }

        [StringLength(40)]
        public string RESOURCE_MODEL { get; set; }

        /// <summary>
        /// QUANTITY and SLACK_PERCENT are ints, while CAPA_FACTOR, BATCH_SIZE and COST are
        /// decimals. All of them are 0 on a new instance.
        /// </summary>
        public int QUANTITY { get; set; }

        public decimal CAPA_FACTOR { get; set; }

        public decimal BATCH_SIZE { get; set; }

        public int SLACK_PERCENT { get; set; }

        public decimal COST { get; set; }

        [StringLength(20)]
        public string STATUS { get; set; }
        public bool IS_BREAKABLE { get; set; }

        public int DISPLAY_ORDER { get; set; }
        public bool IN_SCOPE { get; set; }

        public bool IS_VIRTUAL { get; set; }

        public bool DISPLAY { get; set; }

        public bool NO_AUTO_PLAN { get; set; }

        /// <summary>
        /// EFFECTIVE_DATE is not nullable and defaults to DateTime.MinValue, while EXPIRATION_DATE
        /// may be null.
        /// </summary>
        public DateTime EFFECTIVE_DATE { get; set; }

        public DateTime? EXPIRATION_DATE { get; set; }

        [StringLength(40)]
        public string CREATOR { get; set; }

        public DateTime? CREATED_AT { get; set; }

        [StringLength(40)]
        public string UPDATER { get; set; }

        public DateTime? UPDATED_AT { get; set; }
        [StringLength(80)]
        public string WORK_BREAK_TYPE { get; set; }

        [StringLength(80)]
        public string FORBID_BREAK_TYPE { get; set; }

        [StringLength(40)]
        public string RESOURCE_NAME { get; set; }

        /// <summary>
        /// RES_ATTR01 to RES_ATTR10 are ten optional untyped string slots of up to 100 characters
        /// each.
        /// </summary>
        [StringLength(100)]
        public string RES_ATTR01 { get; set; }

        [StringLength(100)]
        public string RES_ATTR02 { get; set; }

        [StringLength(100)]
        public string RES_ATTR03 { get; set; }

        [StringLength(100)]
        public string RES_ATTR04 { get; set; }

        [StringLength(100)]
        public string RES_ATTR05 { get; set; }

        [StringLength(100)]
        public string RES_ATTR06 { get; set; }

        [StringLength(100)]
        public string RES_ATTR07 { get; set; }

        [StringLength(100)]
        public string RES_ATTR08 { get; set; }

        [StringLength(100)]
        public string RES_ATTR09 { get; set; }

        [StringLength(100)]
        public string RES_ATTR10 { get; set; }

        public long ID { get; set; }
    }
}
