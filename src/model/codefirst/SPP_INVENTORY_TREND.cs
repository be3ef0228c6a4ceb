/*
 * Code-first entity for one saved stock level over a time span, per scenario version, plant and
 * item.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Stock level of an item from START_TIME to END_TIME (UTC), as the plan saved it.
    /// </summary>
    public class SPP_INVENTORY_TREND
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
        /// Keyed by ITEM_CODE of up to 40 characters, not by the 120-character ITEM_ID that
        /// SPP_INVENTORY uses.
        /// </summary>
        [Required]
        [StringLength(40)]
        public string ITEM_CODE { get; set; } = string.Empty;

        public decimal QUANTITY { get; set; }

        public DateTime START_TIME { get; set; }

        public DateTime END_TIME { get; set; }

        /// <summary>
        /// Creator and creation time are both nullable, so rows may be saved without them.
        /// </summary>
        [StringLength(40)]
        public string? CREATOR { get; set; }

        public DateTime? CREATED_AT { get; set; }
    }
}
