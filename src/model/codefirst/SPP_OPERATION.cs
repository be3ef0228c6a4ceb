/*
 * Code-first entity for one operation of a routing version at a plant, within one scenario
 * version, with its optional name and type.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Operations of a routing version, with their names and types.
    /// </summary>
    public class SPP_OPERATION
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
        [StringLength(40)]
        public string ROUTING_CODE { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        public string ROUTING_VER { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        public string OPERATION_CODE { get; set; } = string.Empty;

        /// <summary>
        /// Name and type may be null; the key below uses only the codes, so it never depends on
        /// them.
        /// </summary>
        [StringLength(256)]
        public string? OPERATION_NAME { get; set; }

        [StringLength(40)]
        public string? OPERATION_TYPE { get; set; }

        /// <summary>
        /// Plant, routing, routing version and operation, as Activity.GetOperationKey builds it.
        /// </summary>
        public string GetKey()
        {
            // The four codes are passed in this fixed order, so reordering them would produce keys
            // that no longer match those built from activities. A null code cannot reach the key,
            // because each part has a Required, non-null default.
            return entity.PersistableObject.GetKey([PLANT_CODE, ROUTING_CODE, ROUTING_VER, OPERATION_CODE]);
        }
    }
}
