/*
 * Code-first entity giving one setup type value of an item, per scenario version and plant. Each
 * property carries a JsonProperty name, so Newtonsoft.Json reads and writes camelCase keys such as
 * "itemId", while the C# names match the column-style names.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Setup type values of an item (TYPE_VALUE of SETUP_TYPE), matched against SPP_SETUP_TIME.
    /// </summary>
    public class SPP_ITEM_SETUP_TYPE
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
        [StringLength(120)]
        [JsonProperty("itemId")]
        public string ITEM_ID { get; set; } = string.Empty;

        /// <summary>
        /// The row carries both ITEM_ID (up to 120 characters) and ITEM_CODE (up to 40), and both
        /// are Required.
        /// </summary>
        [Required]
        [StringLength(40)]
        [JsonProperty("itemCode")]
        public string ITEM_CODE { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        [JsonProperty("setupType")]
        public string SETUP_TYPE { get; set; } = string.Empty;

        /// <summary>
        /// The value is the only optional field, so an item may have a setup type with no value.
        /// </summary>
        [StringLength(100)]
        [JsonProperty("typeValue")]
        public string? TYPE_VALUE { get; set; }
    }
}
