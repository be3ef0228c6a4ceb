/*
 * A data-annotated record of available human resources for one scenario, plant, division and
 * skill. Newtonsoft attributes give its planning fields camelCase JSON names. Its helper methods
 * replace nullable values with defaults, so callers can build a key from plant, division and skill
 * without null checks. The record also holds a quantity, an optional fixed quantity, slack, an
 * in-scope flag and a validity window.
 */
using Newtonsoft.Json;
using SyncPlanLite.entity;
using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    public class SPP_HUMAN_RESOURCE
    {
        public long ID { get; set; }

        [JsonProperty("scenarioName")]
        [Required]
        [StringLength(40)]
        public string SCENARIO_NAME { get; set; } = string.Empty;

        [JsonProperty("scenarioVersion")]
        [Required]
        [StringLength(40)]
        public string SCENARIO_VERSION { get; set; } = string.Empty;

        [JsonProperty("plantCode")]
        [Required]
        [StringLength(40)]
        public string PLANT_CODE { get; set; } = string.Empty;

        [JsonProperty("divisionCode")]
        [Required]
        [StringLength(100)]
        public string DIVISION_CODE { get; set; } = string.Empty;

        /// <summary>
        /// The skill code is neither [Required] nor initialised, so it can be null, unlike the
        /// other codes; GetSkillCode and GetKey turn null into an empty string.
        /// </summary>
        [JsonProperty("skillCode")]
        [StringLength(40)]
        public string SKILL_CODE { get; set; }

        [JsonProperty("quantity")]
        public decimal QUANTITY { get; set; }


        /// <summary>
        /// Null means no fixed quantity; GetFixedQuantity reads it as 0.
        /// </summary>
        [JsonProperty("fixedQuantity")]
        public int? FIXED_QUANTITY { get; set; }

        [JsonProperty("slackPercent")]
        public int SLACK_PERCENT { get; set; }

        [JsonProperty("inScope")]
        public bool IN_SCOPE { get; set; }

        [JsonProperty("effectiveDate")]
        public DateTime EFFECTIVE_DATE { get; set; }

        [JsonProperty("expirationDate")]
        public DateTime? EXPIRATION_DATE { get; set; }

        /// <summary>
        /// The audit fields have no JsonProperty, so by default Newtonsoft serialises them under
        /// their own property names.
        /// </summary>
        [StringLength(40)]
        public string? CREATOR { get; set; }
        public DateTime? CREATED_AT { get; set; }
        [StringLength(40)]
        public string? UPDATER { get; set; }
        public DateTime? UPDATED_AT { get; set; }
        /// <summary>
        /// The key joins plant, division and skill through PersistableObject.GetKey; a null skill
        /// code and an empty one produce the same key.
        /// </summary>
        public string GetKey()
        {
            return PersistableObject.GetKey(PLANT_CODE, DIVISION_CODE, GetSkillCode());
        }
        public string GetSkillCode()
        {
            return SKILL_CODE ?? string.Empty;
        }
        /// <summary>
        /// Null becomes 0m and 5 becomes 5m, so callers always get a decimal that matches QUANTITY.
        /// </summary>
        public decimal GetFixedQuantity()
        {
            return (decimal)(FIXED_QUANTITY ?? 0);
        }
    }
}
