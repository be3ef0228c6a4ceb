/*
 * Code-first entity that maps a division code to an optional display name within one scenario
 * version.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Division codes of a scenario and their display names.
    /// </summary>
    public class SPP_DIVISION
    {
        public long ID { get; set; }

        [Required]
        [StringLength(40)]
        public string SCENARIO_NAME { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        public string SCENARIO_VERSION { get; set; } = string.Empty;

        [Required]
        [StringLength(100)]
        public string DIVISION_CODE { get; set; } = string.Empty;

        /// <summary>
        /// Only the name may be null; the other strings are Required, so their empty defaults fail
        /// validation until set.
        /// </summary>
        [StringLength(256)]
        public string? DIVISION_NAME { get; set; }
    }
}
