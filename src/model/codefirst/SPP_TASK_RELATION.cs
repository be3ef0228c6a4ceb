/*
 * Holds one link within a scenario from MO_CODE and OPERATION_CODE to NEXT_MO_CODE and
 * NEXT_OPERATION_CODE. Each link has an optional relation type and optional move and maximum wait
 * times. All seven code fields are required and start as empty strings. Required rejects empty
 * strings by default, so each field must be set before the row validates.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    public class SPP_TASK_RELATION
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
        [StringLength(40)]
        [JsonProperty("moCode")]
        public string MO_CODE { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        [JsonProperty("operationCode")]
        public string OPERATION_CODE { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        [JsonProperty("nextMoCode")]
        public string NEXT_MO_CODE { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        [JsonProperty("nextOperationCode")]
        public string NEXT_OPERATION_CODE { get; set; } = string.Empty;

        /// <summary>
        /// RELATION_TYPE has no initializer and is optional, so it may stay null.
        /// </summary>
        [StringLength(40)]
        [JsonProperty("relationType")]
        public string RELATION_TYPE { get; set; }

        /// <summary>
        /// MOVE_TIME and MAX_WAIT_TIME are nullable, so an unset time stays null rather than 0.
        /// Their unit is not fixed by this type.
        /// </summary>
        [JsonProperty("moveTime")]
        public decimal? MOVE_TIME { get; set; }

        [JsonProperty("maxWaitTime")]
        public decimal? MAX_WAIT_TIME { get; set; }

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
