/*
 * Holds one entry of a named colour set, keyed by scenario name, version, set code and demand
 * code. Each entry carries the plant, item, operation, resource, dates and quantity alongside. The
 * class has no behaviour.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.EntityFrameworkCore;
using Pomelo.EntityFrameworkCore.MySql.Storage;

namespace SyncPlanLite.model.codefirst;



public class SPP_GANTT_DEMAND_COLOR_SET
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
    public string SET_CODE { get; set; } = string.Empty;

    [Required]
    [StringLength(40)]
    public string DEMAND_CODE { get; set; } = string.Empty;

    /// <summary>
    /// The descriptive codes below are not Required but are non-nullable and start as empty
    /// strings; ITEM_NAME allows 256 characters.
    /// </summary>
    [StringLength(40)]
    public string PLANT_CODE { get; set; } = string.Empty;

    [StringLength(40)]
    public string ITEM_CODE { get; set; } = string.Empty;

    [StringLength(256)]
    public string ITEM_NAME { get; set; } = string.Empty;

    [StringLength(40)]
    public string OPERATION_CODE { get; set; } = string.Empty;

    [StringLength(40)]
    public string RESOURCE_CODE { get; set; } = string.Empty;

    /// <summary>
    /// DUE_DATE may be null, whereas START_DATE defaults to DateTime.MinValue when unset.
    /// </summary>
    public DateTime? DUE_DATE { get; set; }

    public DateTime START_DATE { get; set; }

    public decimal QUANTITY { get; set; }

    [StringLength(40)]
    public string? CREATOR { get; set; }

    public DateTime? CREATED_AT { get; set; }

    [StringLength(40)]
    public string? UPDATER { get; set; }

    public DateTime? UPDATED_AT { get; set; }
}
