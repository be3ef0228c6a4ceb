/*
 * Code-first entity for one step of a routing at a plant within one scenario version, linking an
 * operation to the next one.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Routing steps: OPERATION_CODE is followed by NEXT_OPERATION_CODE.
    /// </summary>
    public class SPP_ROUTING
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
        /// Unlike SPP_OPERATION, this row has no routing version, so a step is shared by every
        /// version of the routing code.
        /// </summary>
        [Required]
        [StringLength(40)]
        public string ROUTING_CODE { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        public string OPERATION_CODE { get; set; } = string.Empty;

        /// <summary>
        /// May be null, so a row may name no following operation.
        /// </summary>
        [StringLength(40)]
        public string? NEXT_OPERATION_CODE { get; set; }
    }
}
