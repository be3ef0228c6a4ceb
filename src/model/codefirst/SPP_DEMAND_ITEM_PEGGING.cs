using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Pegging of demands to the items that supply them.
    /// </summary>
    public class SPP_DEMAND_ITEM_PEGGING
    {
        public long ID { get; set; }

        [Required]
        [StringLength(40)]
        public string SCENARIO_NAME { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        public string SCENARIO_VERSION { get; set; } = string.Empty;
    }
}
