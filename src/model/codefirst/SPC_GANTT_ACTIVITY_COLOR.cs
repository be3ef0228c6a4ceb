using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Colour rule of the Gantt bars, common to all scenarios. Each code column holds a value or "*"
    /// for any; the attribute columns hold "ATTRxx=value" tests. Lower APPLY_ORDER is tried first.
    /// </summary>
    public class SPC_GANTT_ACTIVITY_COLOR
    {
        public long ID { get; set; }

        [StringLength(40)]
        public string? SEGMENT { get; set; }

        [StringLength(40)]
        public string? PLANT_CODE { get; set; }

        [StringLength(40)]
        public string? ITEM_CODE { get; set; }

        [StringLength(40)]
        public string? OPERATION_CODE { get; set; }

        [StringLength(100)]
        public string? DIVISION_CODE { get; set; }

        [StringLength(100)]
        public string? RESOURCE_CODE { get; set; }

        [StringLength(100)]
        public string? ITEM_ATTR { get; set; }

        [StringLength(100)]
        public string? DEMAND_ATTR { get; set; }

        [StringLength(100)]
        public string? RES_ATTR { get; set; }

        public int APPLY_ORDER { get; set; }

        [StringLength(20)]
        public string? COLOR_CODE { get; set; }
    }
}
