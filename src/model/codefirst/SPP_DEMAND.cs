/*
 * Holds one demand row per scenario name, version and demand code. It records the item and plant,
 * two quantities, release, due and delivery dates, customer and sales-order references, an
 * ordering number, a scope flag and ten free-text attributes. Attributes only cap string lengths
 * and mark required columns.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Pomelo.EntityFrameworkCore.MySql.Storage;

namespace SyncPlanLite.model.codefirst;



public class SPP_DEMAND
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
    public string DEMAND_CODE { get; set; } = string.Empty;

    /// <summary>
    /// A numeric code, while DEMAND_STATUS below is held as a single character.
    /// </summary>
    public int DEMAND_TYPE { get; set; }

    // Commentn( 75: 신규, 73:coner, 74:as, 76:복사  69 : 캔슬 )
    [Required]
    [StringLength(1)]
    public string DEMAND_STATUS { get; set; } = string.Empty;

    [Required]
    [StringLength(40)]
    public string PLANT_CODE { get; set; } = string.Empty;

    [Required]
    [StringLength(40)]
    public string ITEM_CODE { get; set; } = string.Empty;

    [StringLength(40)]
    public string? PRODUCT_VER { get; set; }

    /// <summary>
    /// Only the release date is optional; DUE_DATE and DELIVERY_DATE are non-nullable and default
    /// to DateTime.MinValue when unset.
    /// </summary>
    public DateTime? RELEASE_DATE { get; set; }

    public DateTime DUE_DATE { get; set; }

    public DateTime DELIVERY_DATE { get; set; }

    /// <summary>
    /// Stored separately from QUANTITY; nothing in this class links or checks the two values.
    /// </summary>
    public decimal ORIGIN_QUANTITY { get; set; }

    public decimal QUANTITY { get; set; }

    [StringLength(40)]
    public string? CUSTOMER_CODE { get; set; }

    [StringLength(40)]
    public string? SO_CODE { get; set; }

    [StringLength(40)]
    public string? SO_NUM { get; set; }

    /// <summary>
    /// Defaults to 0, and IN_SCOPE to false, when not assigned.
    /// </summary>
    public int ORDER_SEQ { get; set; }

    public bool IN_SCOPE { get; set; }

    [StringLength(120)]
    public string? DESCRIPTION { get; set; }

    [StringLength(40)]
    public string? CREATOR { get; set; }

    public DateTime? CREATED_AT { get; set; }

    [StringLength(40)]
    public string? UPDATER { get; set; }

    public DateTime? UPDATED_AT { get; set; }

    /// <summary>
    /// The ten attribute columns each take up to 100 characters and may be null.
    /// </summary>
    [StringLength(100)]
    public string? DEMAND_ATTR01 { get; set; }

    [StringLength(100)]
    public string? DEMAND_ATTR02 { get; set; }

    [StringLength(100)]
    public string? DEMAND_ATTR03 { get; set; }

    [StringLength(100)]
    public string? DEMAND_ATTR04 { get; set; }

    [StringLength(100)]
    public string? DEMAND_ATTR05 { get; set; }

    [StringLength(100)]
    public string? DEMAND_ATTR06 { get; set; }

    [StringLength(100)]
    public string? DEMAND_ATTR07 { get; set; }

    [StringLength(100)]
    public string? DEMAND_ATTR08 { get; set; }

    [StringLength(100)]
    public string? DEMAND_ATTR09 { get; set; }

    [StringLength(100)]
    public string? DEMAND_ATTR10 { get; set; }
}
