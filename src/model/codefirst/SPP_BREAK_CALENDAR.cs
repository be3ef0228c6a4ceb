/*
 * Holds one break period for a plant, division and resource within a scenario. Of builds it from a
 * BreakCalendar source record, taking the scenario name, version and user from the sync arguments.
 * Newtonsoft serialises the four audit fields under camelCase names and the rest under their
 * property names.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using SyncPlanLite.entity;
using SyncPlanLite.util;

namespace SyncPlanLite.model.codefirst;

public class SPP_BREAK_CALENDAR
{
    public long ID { get; set; }

    [StringLength(40)]
    public string? BREAK_TYPE { get; set; }

    [Required]
    public DateTime START_TIME { get; set; }

    public DateTime? END_TIME { get; set; }

    [StringLength(255)]
    public string? DESCRIPTION { get; set; }

    [StringLength(40)]
    [JsonProperty("creator")]
    public string? CREATOR { get; set; }

    [JsonProperty("createdAt")]
    public DateTime? CREATED_AT { get; set; }

    [StringLength(40)]
    [JsonProperty("updater")]
    public string? UPDATER { get; set; }

    [JsonProperty("updatedAt")]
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
    [StringLength(100)]
    public string DIVISION_CODE { get; set; } = string.Empty;

    [Required]
    [StringLength(100)]
    public string RESOURCE_CODE { get; set; } = string.Empty;


    /// <summary>
    /// Copies codes, type and description straight across. Each time passes through timeConvert
    /// when one is given; otherwise the source value is kept. With no converter and no StartTime,
    /// the non-nullable START_TIME becomes DateTime.MinValue, while END_TIME stays null. CREATED_AT
    /// is stamped with UTC now. ID, UPDATER and UPDATED_AT keep their defaults.
    /// </summary>
    public static SPP_BREAK_CALENDAR Of(ProxySyncArgs syncArgs, BreakCalendar breakCalendar, TimeConvert? timeConvert)
    {
        return new SPP_BREAK_CALENDAR
        {
            SCENARIO_NAME = syncArgs.ScenarioName,
            SCENARIO_VERSION = syncArgs.ScenarioVersion,
            PLANT_CODE = breakCalendar.PlantCode,
            DIVISION_CODE = breakCalendar.DivisionCode,
            RESOURCE_CODE = breakCalendar.ResourceCode,
            BREAK_TYPE = breakCalendar.BreakType,
            START_TIME = timeConvert?.ToUtcDateTime(breakCalendar.StartTime) ?? breakCalendar.StartTime ?? DateTime.MinValue,
            END_TIME = timeConvert?.ToUtcDateTime(breakCalendar.EndTime) ?? breakCalendar.EndTime,
            DESCRIPTION = breakCalendar.Description,
            CREATOR = syncArgs.UserId,
            CREATED_AT = DateTime.UtcNow
        };
    }
}
