using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Product versions of an item shared by the scenarios of a segment, with their routing version.
    /// </summary>
    public class SPS_PRODUCT_VERSION
    {
        public long ID { get; set; }

        [Required]
        [StringLength(40)]
        public string SEGMENT { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        public string PLANT_CODE { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        public string ITEM_CODE { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        public string PRODUCT_VER { get; set; } = string.Empty;

        [StringLength(40)]
        public string? ROUTING_VER { get; set; }
    }
}
