/*
 * Code-first entity for one resource of a plant, shared across the scenarios of a segment, with a
 * row per effective date and a flag against automatic planning.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Resources shared by the scenarios of a segment, per effective date.
    /// </summary>
    public class SPS_RESOURCE
    {
        public long ID { get; set; }

        [Required]
        [StringLength(40)]
        public string SEGMENT { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        public string PLANT_CODE { get; set; } = string.Empty;

        [Required]
        [StringLength(100)]
        public string RESOURCE_CODE { get; set; } = string.Empty;

        /// <summary>
        /// Together with segment, plant and resource code, this date separates the rows of one
        /// resource.
        /// </summary>
        public DateTime EFFECTIVE_DATE { get; set; }

        /// <summary>
        /// Defaults to false, so a new row allows automatic planning unless set.
        /// </summary>
        public bool NO_AUTO_PLAN { get; set; }

        [StringLength(40)]
        public string? UPDATER { get; set; }

        public DateTime? UPDATED_AT { get; set; }
    }
}
