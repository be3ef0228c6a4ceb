/*
 * A data-annotated item master record scoped to a scenario name, version and plant. It identifies
 * each item by ID and code, and adds a name, group, type and unit of measure. It carries planning
 * data such as lead time, lot size, criticality, routing and operation, pricing in a currency, and
 * an optional validity window. Audit fields and fifteen optional generic attribute slots of 100
 * characters each complete the record.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    public class SPP_ITEM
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

        /// <summary>
        /// The item ID allows 120 characters against 40 for the code. SPP_MFG_ORDER uses the same
        /// two limits, so item values fit an order unchanged.
        /// </summary>
        [Required]
        [StringLength(120)]
        public string ITEM_ID { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        public string ITEM_CODE { get; set; } = string.Empty;

        [StringLength(256)]
        public string? ITEM_NAME { get; set; }

        [StringLength(40)]
        public string? ITEM_GROUP { get; set; }

        /// <summary>
        /// The item type is a plain int with no restriction here, so it defaults to 0 when unset.
        /// </summary>
        public int ITEM_TYPE { get; set; }

        [Required]
        [StringLength(20)]
        public string UOM { get; set; } = string.Empty;

        /// <summary>
        /// The lead time is nullable, so a missing lead time stays separate from a lead time of
        /// zero.
        /// </summary>
        public int? LEAD_TIME { get; set; }

        /// <summary>
        /// Lot size and unit price are non-nullable decimals, so an unset value reads as 0 rather
        /// than null.
        /// </summary>
        public decimal LOT_SIZE { get; set; }

        public bool IS_CRITICAL { get; set; }

        [StringLength(40)]
        public string? ROUTING_CODE { get; set; }

        [StringLength(40)]
        public string? OPERATION_CODE { get; set; }

        [StringLength(20)]
        public string? CURRENCY { get; set; }

        public decimal UNIT_PRICE { get; set; }

        public int? PS_SEGMENT { get; set; }

        /// <summary>
        /// Both ends of the validity window may be null here, whereas SPP_HUMAN_RESOURCE requires a
        /// non-null effective date.
        /// </summary>
        public DateTime? EFFECTIVE_DATE { get; set; }

        public DateTime? EXPIRATION_DATE { get; set; }

        [StringLength(40)]
        public string? CREATOR { get; set; }
        public DateTime? CREATED_AT { get; set; }
        [StringLength(40)]
        public string? UPDATER { get; set; }
        public DateTime? UPDATED_AT { get; set; }

        /// <summary>
        /// The generic attributes ITEM_ATTR01 to ITEM_ATTR15 are optional, each capped at 100
        /// characters, and this class gives them no meaning.
        /// </summary>
        [StringLength(100)]
        public string? ITEM_ATTR01 { get; set; }
        [StringLength(100)]
        public string? ITEM_ATTR02 { get; set; }
        [StringLength(100)]
        public string? ITEM_ATTR03 { get; set; }
        [StringLength(100)]
        public string? ITEM_ATTR04 { get; set; }
        [StringLength(100)]
        public string? ITEM_ATTR05 { get; set; }
        [StringLength(100)]
        public string? ITEM_ATTR06 { get; set; }
        [StringLength(100)]
        public string? ITEM_ATTR07 { get; set; }
        [StringLength(100)]
        public string? ITEM_ATTR08 { get; set; }
        [StringLength(100)]
        public string? ITEM_ATTR09 { get; set; }
        [StringLength(100)]
        public string? ITEM_ATTR10 { get; set; }
        [StringLength(100)]
        public string? ITEM_ATTR11 { get; set; }
        [StringLength(100)]
        public string? ITEM_ATTR12 { get; set; }
        [StringLength(100)]
        public string? ITEM_ATTR13 { get; set; }
        [StringLength(100)]
        public string? ITEM_ATTR14 { get; set; }
        [StringLength(100)]
        public string? ITEM_ATTR15 { get; set; }
    }
}
