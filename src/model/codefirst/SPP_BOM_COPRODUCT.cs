/*
 * Code-first entity for one co-product row, scoped by scenario name, scenario version and plant.
 * The Required attributes with their empty defaults fail DataAnnotations validation until real
 * codes are set.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Co-products: CO_ITEM_QUANTITY of CO_ITEM_ID made per ITEM_QUANTITY of ITEM_ID.
    /// </summary>
    public class SPP_BOM_COPRODUCT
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
        [StringLength(120)]
        public string ITEM_ID { get; set; } = string.Empty;

        /// <summary>
        /// Both quantities are decimal, so a ratio such as 3 of the co-item per 2 of the item keeps
        /// exact values.
        /// </summary>
        public decimal ITEM_QUANTITY { get; set; }

        [Required]
        [StringLength(120)]
        public string CO_ITEM_ID { get; set; } = string.Empty;

        public decimal CO_ITEM_QUANTITY { get; set; }
    }
}
