/*
 * Code-first entity holding only an ID and the scenario name and version it belongs to, each
 * capped at 40 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Item groups of the Gantt chart.
    /// </summary>
    public class SPP_GANTT_ITEM_GROUP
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
