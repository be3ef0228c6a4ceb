/*
 * Holds one customer row per scenario name, version and customer code, with name, type, corporate
 * code, currency and audit fields. The attributes only bound string lengths and mark the required
 * keys.
 */
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst;

[Serializable]
public class SPP_CUSTOMER
{
    public long ID { get; set; }

    [StringLength(40)]
    public string? CUSTOMER_NAME { get; set; }

    [StringLength(1)]
    public string? CUSTOMER_TYPE { get; set; }

    [StringLength(40)]
    public string? CORPORATE_CODE { get; set; }

    [StringLength(3)]
    public string? CURRENCY { get; set; }

    [StringLength(40)]
    public string? CREATOR { get; set; }

    public DateTime? CREATED_AT { get; set; }

    [StringLength(40)]
    public string? UPDATER { get; set; }

    public DateTime? UPDATED_AT { get; set; }


    // 외래키
    [Required]
    [StringLength(40)]
    public string SCENARIO_NAME { get; set; } = string.Empty;

    [Required]
    [StringLength(40)]
    public string SCENARIO_VERSION { get; set; } = string.Empty;

    [Required]
    [StringLength(40)]
    public string CUSTOMER_CODE { get; set; } = string.Empty;

    /// <summary>
    /// Not marked Required, yet declared non-nullable and starting as an empty string; limited to
    /// one character.
    /// </summary>
    [StringLength(1)]
    public string DOMESTIC { get; set; } = string.Empty;
}
