/*
 * Code-first entity for one timed stock arrival of an item at a plant, within one scenario
 * version.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Stock arrivals of an item: QUANTITY arrives at ARRIVAL_DATE plus ARRIVAL_RANDOM_TIME seconds (UTC).
    /// </summary>
    public class SPP_INVENTORY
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

        public DateTime ARRIVAL_DATE { get; set; }

        /// <summary>
        /// Whole seconds added to ARRIVAL_DATE, for example 3600 turns an arrival at 08:00 into one
        /// at 09:00.
        /// </summary>
        public int ARRIVAL_RANDOM_TIME { get; set; }

        /// <summary>
        /// Decimal, so fractional arrival quantities are kept exactly.
        /// </summary>
        public decimal QUANTITY { get; set; }
    }
}
