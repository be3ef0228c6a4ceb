/*
 * Code-first entity for one changeover time on a resource for a given setup type, per scenario
 * version and plant. JsonProperty names give camelCase keys under Newtonsoft.Json.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Changeover time in minutes on a resource from one setup type value to another.
    /// </summary>
    public class SPP_SETUP_TIME
    {
        [JsonProperty("id")]
        public long ID { get; set; }

        [Required]
        [StringLength(40)]
        [JsonProperty("scenarioName")]
        public string SCENARIO_NAME { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        [JsonProperty("scenarioVersion")]
        public string SCENARIO_VERSION { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        [JsonProperty("plantCode")]
        public string PLANT_CODE { get; set; } = string.Empty;

        [Required]
        [StringLength(100)]
        [JsonProperty("resourceCode")]
        public string RESOURCE_CODE { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        [JsonProperty("setupType")]
        public string SETUP_TYPE { get; set; } = string.Empty;

        /// <summary>
        /// FROM_VALUE and TO_VALUE are both nullable and may each be left empty.
        /// </summary>
        [StringLength(100)]
        [JsonProperty("fromValue")]
        public string? FROM_VALUE { get; set; }

        [StringLength(100)]
        [JsonProperty("toValue")]
        public string? TO_VALUE { get; set; }

        /// <summary>
        /// An int of whole minutes, for example 90 for an hour and a half of changeover.
        /// </summary>
        [JsonProperty("setupTime")]
        public int SETUP_TIME { get; set; }
    }
}
