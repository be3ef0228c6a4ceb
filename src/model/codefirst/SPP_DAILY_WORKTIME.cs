/*
 * Holds one work-time period of a named pattern for a plant within a scenario, with a period type
 * and audit fields. The class has no behaviour.
 */
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst;


public class SPP_DAILY_WORKTIME
{
    public long ID { get; set; }


    [StringLength(40)]
    public string? PERIOD_TYPE { get; set; }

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
    public string PLANT_CODE { get; set; } = string.Empty;

    [Required]
    [StringLength(40)]
    public string PATTERN_NAME { get; set; } = string.Empty;

    /// <summary>
    /// Start and end are stored as text of at most four characters rather than as DateTime, and
    /// nothing in this class checks their format.
    /// </summary>
    [Required]
    [StringLength(4)]
    public string START_TIME { get; set; } = string.Empty;

    [Required]
    [StringLength(4)]
    public string END_TIME { get; set; } = string.Empty;
}
