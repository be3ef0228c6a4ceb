/*
 * Holds one routing row's resource assignment within a scenario. Each row names a resource and up
 * to two sub-resources, with time, quantity, batch, priority, validity and audit fields and ten
 * optional numeric factors. The class has no behaviour. Its DataAnnotations attributes cap string
 * lengths and mark the seven scenario, plant, routing, operation and resource codes as required;
 * Entity Framework Core applies these when the type is mapped.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;
using Pomelo.EntityFrameworkCore.MySql.Storage;

namespace SyncPlanLite.model.codefirst;

public class SPP_BOR
{
    /// <summary>
    /// By Entity Framework Core convention, a property named ID becomes the primary key unless
    /// configured otherwise.
    /// </summary>
    public long ID { get; set; }

    [StringLength(40)]
    public string? SUB_RESOURCE_CODE { get; set; }

    [StringLength(40)]
    public string? SUB_RESOURCE2_CODE { get; set; }

    public decimal ITEM_QUANTITY { get; set; }


    public decimal PREPARE_TIME { get; set; }

    public decimal TACT_TIME { get; set; }

    public decimal FLOW_TIME { get; set; }

    public decimal TEARDOWN_TIME { get; set; }

    public int PRIORITY { get; set; }

    public bool IS_USED { get; set; }

    /// <summary>
    /// Unlike the other strings here it has no StringLength, so its column gets no length cap.
    /// </summary>
    public string? OCCUPY_MODE { get; set; }

    public decimal REQUIRE_CNT { get; set; }

    public decimal BATCH_SIZE { get; set; }

    /// <summary>
    /// Non-nullable, so an unset value is DateTime.MinValue; only EXPIRATION_DATE may be left null
    /// to show no end of validity.
    /// </summary>
    public DateTime EFFECTIVE_DATE { get; set; }

    public DateTime? EXPIRATION_DATE { get; set; }

    [StringLength(40)]
    public string? CREATOR { get; set; }

    public DateTime? CREATED_AT { get; set; }

    [StringLength(40)]
    public string? UPDATER { get; set; }

    public DateTime? UPDATED_AT { get; set; }

    /// <summary>
    /// All ten factors are nullable, so a factor that was never set stays null instead of reading
    /// as 0.
    /// </summary>
    public decimal? BOR_FACTOR01 { get; set; }

    public decimal? BOR_FACTOR02 { get; set; }

    public decimal? BOR_FACTOR03 { get; set; }

    public decimal? BOR_FACTOR04 { get; set; }

    public decimal? BOR_FACTOR05 { get; set; }

    public decimal? BOR_FACTOR06 { get; set; }

    public decimal? BOR_FACTOR07 { get; set; }

    public decimal? BOR_FACTOR08 { get; set; }

    public decimal? BOR_FACTOR09 { get; set; }

    public decimal? BOR_FACTOR10 { get; set; }

    /// <summary>
    /// Nullable, unlike BATCH_SIZE, which defaults to 0 when not assigned.
    /// </summary>
    public decimal? MIN_BATCH_SIZE { get; set; }

    public bool NO_AUTO_PLAN { get; set; }

    public decimal? REQUIRE_SUB_CNT { get; set; }

    // Foreign Key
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
    /// Allows up to 100 characters, while the other codes and both sub-resource codes allow 40.
    /// </summary>
    [Required]
    [StringLength(100)]
    public string RESOURCE_CODE { get; set; } = string.Empty;
}
