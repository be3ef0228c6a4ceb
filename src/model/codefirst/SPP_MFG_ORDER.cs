/*
 * A data-annotated manufacturing order record, identified by an order code within a scenario name,
 * version and plant. It ties an item and product version to an optional demand, operation and
 * resource. It holds release, due, start and end dates, original, current and make quantities, and
 * a priority. Fixed and in-scope flags, a sequence number, a description, audit fields and ten
 * optional generic attribute slots complete the record.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SyncPlanLite.model.codefirst
{
    public class SPP_MFG_ORDER
    {
        public long ID { get; set; }

        /// <summary>
        /// The order code allows 60 characters, more than the 40 used by the other codes in these
        /// records.
        /// </summary>
        [Required]
        [StringLength(60)]
        public string MO_CODE { get; set; } = string.Empty;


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
        [StringLength(120)]
        public string ITEM_ID { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        public string ITEM_CODE { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        public string PRODUCT_VER { get; set; } = string.Empty;

        [StringLength(40)]
        public string? DEMAND_CODE { get; set; }
        /// <summary>
        /// Demand type is a non-nullable int while the demand code is optional, so an order without
        /// a demand code still carries a type, 0 by default.
        /// </summary>
        public int DEMAND_TYPE { get; set; }

        [StringLength(40)]
        public string? OPERATION_CODE { get; set; }

        public int? OPERATION_STATUS { get; set; }

        [StringLength(100)]
        public string? RESOURCE_CODE { get; set; }

        public DateTime? RELEASE_DATE { get; set; }

        /// <summary>
        /// Only the due date is non-nullable; if never set it holds DateTime.MinValue, whereas
        /// release, start and end dates can be null.
        /// </summary>
        public DateTime DUE_DATE { get; set; }

        public DateTime? START_DATE { get; set; }

        public DateTime? END_DATE { get; set; }

        /// <summary>
        /// The class defines no rule linking the original, current and make quantities; each
        /// defaults to 0 independently.
        /// </summary>
        public decimal ORIGIN_QUANTITY { get; set; }
        public decimal QUANTITY { get; set; }
        public decimal MAKE_QUANTITY { get; set; }
        public int PRIORITY { get; set; }

        /// <summary>
        /// The Column attribute stores this property in a column named FIXED, so renaming the
        /// underscore-prefixed property leaves the column name unchanged.
        /// </summary>
        [Column("FIXED")]
        public bool _FIXED { get; set; }
        public bool IN_SCOPE { get; set; }

        [StringLength(256)]
        public string? DESCRIPTION { get; set; }
        /// <summary>
        /// The order sequence is a non-nullable int that reads as 0 when unset.
        /// </summary>
        public int ORDER_SEQ { get; set; }

        [StringLength(40)]
        public string? CREATOR { get; set; }
        public DateTime? CREATED_AT { get; set; }
        [StringLength(40)]
        public string? UPDATER { get; set; }
        public DateTime? UPDATED_AT { get; set; }

        /// <summary>
        /// The generic attributes MO_ATTR01 to MO_ATTR10 are optional, each capped at 100
        /// characters, and this class gives them no meaning.
        /// </summary>
        [StringLength(100)]
        public string? MO_ATTR01 { get; set; }
        [StringLength(100)]
        public string? MO_ATTR02 { get; set; }
        [StringLength(100)]
        public string? MO_ATTR03 { get; set; }
        [StringLength(100)]
        public string? MO_ATTR04 { get; set; }
        [StringLength(100)]
        public string? MO_ATTR05 { get; set; }
        [StringLength(100)]
        public string? MO_ATTR06 { get; set; }
        [StringLength(100)]
        public string? MO_ATTR07 { get; set; }
        [StringLength(100)]
        public string? MO_ATTR08 { get; set; }
        [StringLength(100)]
        public string? MO_ATTR09 { get; set; }
        [StringLength(100)]
        public string? MO_ATTR10 { get; set; }

    }
}
