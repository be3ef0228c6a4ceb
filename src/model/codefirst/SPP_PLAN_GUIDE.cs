/*
 * Holds one planning guide entry for a scenario. It ties a guide code and an operation code to
 * optional item and resource attribute/value pairs, a time window, a guide factor, an optional
 * guide value and a guide type. Only the four code fields are required.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Class to Table SPP_PLAN_GUIDE
    /// </summary>
    public class SPP_PLAN_GUIDE
    {
        /// <summary>
        /// The scenario and audit fields have no JsonProperty, so Newtonsoft writes them under
        /// their upper-case names, while the guide fields use camelCase names.
        /// </summary>
        [Required]
        [StringLength(40)]
        public string SCENARIO_NAME { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        public string SCENARIO_VERSION { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        [JsonProperty("guideCode")]
        public string GUIDE_CODE { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        [JsonProperty("operationCode")]
        public string OPERATION_CODE { get; set; } = string.Empty;

        [StringLength(40)]
        [JsonProperty("itemAttr")]
        public string ITEM_ATTR { get; set; }

        [StringLength(40)]
        [JsonProperty("itemValue")]
        public string ITEM_VALUE { get; set; }

        [StringLength(40)]
        [JsonProperty("resourceAttr")]
        public string RESOURCE_ATTR { get; set; }

        [StringLength(40)]
        [JsonProperty("resourceValue")]
        public string RESOURCE_VALUE { get; set; }

        /// <summary>
        /// START_TIME and END_TIME are not nullable, so an unset window reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        [JsonProperty("startTime")]
        public DateTime START_TIME { get; set; }

        [JsonProperty("endTime")]
        public DateTime END_TIME { get; set; }

        [StringLength(40)]
        [JsonProperty("guideFactorAttr")]
        public string GUIDE_FACTOR_ATTR { get; set; }

        /// <summary>
        /// GUIDE_VALUE is nullable, so a missing value stays distinct from 0.
        /// </summary>
        [JsonProperty("guideValue")]
        public decimal? GUIDE_VALUE { get; set; }

        [StringLength(40)]
        [JsonProperty("guideType")]
        public string GUIDE_TYPE { get; set; }

        [StringLength(40)]
        public string CREATOR { get; set; }

        public DateTime? CREATED_AT { get; set; }

        [StringLength(40)]
        public string UPDATER { get; set; }

        public DateTime? UPDATED_AT { get; set; }

        public long ID { get; set; }
    }
}
