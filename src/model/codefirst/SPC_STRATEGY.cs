/*
 * Entity Framework code-first entity whose annotations make the module, segment, strategy name and
 * parameter code required strings of up to 40, 40, 100 and 100 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Named parameter sets (strategies) of a module and segment; one row per parameter.
    /// </summary>
    public class SPC_STRATEGY
    {
        public long ID { get; set; }

        [Required]
        [StringLength(40)]
        public string MODULE_NAME { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        public string SEGMENT { get; set; } = string.Empty;

        [Required]
        [StringLength(100)]
        public string STRATEGY_NAME { get; set; } = string.Empty;

        [Required]
        [StringLength(100)]
        public string PARAM_CODE { get; set; } = string.Empty;

        [StringLength(255)]
        public string? PARAM_VALUE { get; set; }

        /// <summary>
        /// Non-nullable bool, so every parameter row holds an explicit APPLY value.
        /// </summary>
        public bool APPLY { get; set; }
    }
}
