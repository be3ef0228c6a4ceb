/*
 * Holds one break period of a plant resource within a scenario, running from START_TIME to an
 * optional END_TIME, with a break type and description. Every field except ID has a camelCase JSON
 * name.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// [Serializable] marks the type for .NET serializers that depend on that attribute, alongside
    /// the Newtonsoft names.
    /// </summary>
    [Serializable]
    public class SPP_RESOURCE_BREAK
    {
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

        [JsonProperty("startTime")]
        public DateTime START_TIME { get; set; }

        [JsonProperty("endTime")]
        public DateTime? END_TIME { get; set; }

        /// <summary>
        /// BREAK_TYPE is required but has no initializer, so a new instance fails Required
        /// validation until a break type is assigned.
        /// </summary>
        [Required]
        [StringLength(40)]
        [JsonProperty("breakType")]
        public string BREAK_TYPE { get; set; }

        [StringLength(255)]
        [JsonProperty("description")]
        public string DESCRIPTION { get; set; }

        [StringLength(40)]
        [JsonProperty("creator")]
        public string CREATOR { get; set; }

        [JsonProperty("createdAt")]
        public DateTime? CREATED_AT { get; set; }

        [StringLength(40)]
        [JsonProperty("updater")]
        public string UPDATER { get; set; }

        [JsonProperty("updatedAt")]
        public DateTime? UPDATED_AT { get; set; }

        public long ID { get; set; }
    }
}
