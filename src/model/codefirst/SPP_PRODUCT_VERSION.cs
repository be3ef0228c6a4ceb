/*
 * Holds one product version of an item in a plant for a scenario, naming the BOM and routing
 * versions it uses and its sourcing ratio. GetKey turns it into a string key.
 */
using SyncPlanLite.entity;
using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    public class SPP_PRODUCT_VERSION
    {
        [Key]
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
        public string ITEM_CODE { get; set; } = string.Empty;

        /// <summary>
        /// New instances start at "1" for product, BOM and routing versions and at a sourcing ratio
        /// of 1.00000.
        /// </summary>
        [Required]
        [StringLength(40)]
        public string PRODUCT_VER { get; set; } = "1";

        [Required]
        [StringLength(40)]
        public string BOM_VER { get; set; } = "1";

        [Required]
        [StringLength(40)]
        public string ROUTING_VER { get; set; } = "1";

        public decimal SOURCING_RATIO { get; set; } = 1.00000m;

        [StringLength(40)]
        public string CREATOR { get; set; }

        public DateTime? CREATED_AT { get; set; }

        [StringLength(40)]
        public string UPDATER { get; set; }

        public DateTime? UPDATED_AT { get; set; }

        /// <summary>
        /// 해당 product_version의 Primary Key(pk)를 반환합니다.<br />
        /// 조합되는 필드: <c>plantCode</c>, <c>itemCode</c>, <c>productVer</c>
        /// </summary>
        public string GetKey()
        {
            // The parts are passed in the order plant, item, product version. The scenario name
            // and version are not included, so the same item version in two scenarios yields the
            // same key.
            return PersistableObject.GetKey([PLANT_CODE, ITEM_CODE, PRODUCT_VER]);
        }
    }
}
