/*
 * Entity Framework code-first entity whose annotations make scenario, version, plant, item and
 * component required, and operation, BOM version and type optional.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Bill of material: COMP_QUANTITY of COMP_ITEM_ID per ITEM_QUANTITY of ITEM_ID. The loaders read BOM_TYPE "M" only.
    /// </summary>
    public class SPP_BOM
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
        public string? OPERATION_CODE { get; set; }

        [StringLength(40)]
        public string? BOM_VER { get; set; }

        [StringLength(10)]
        public string? BOM_TYPE { get; set; }

        [Required]
        [StringLength(120)]
        public string ITEM_ID { get; set; } = string.Empty;

        [Required]
        [StringLength(120)]
        public string COMP_ITEM_ID { get; set; } = string.Empty;

        public decimal ITEM_QUANTITY { get; set; }

        /// <summary>
        /// Example: ITEM_QUANTITY 2 with COMP_QUANTITY 6 means 3 units of the component for each
        /// unit of the item.
        /// </summary>
        public decimal COMP_QUANTITY { get; set; }
    }
}
