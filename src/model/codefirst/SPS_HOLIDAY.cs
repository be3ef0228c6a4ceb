/*
 * Code-first entity for one holiday of a segment, stored as separate year, month and day strings,
 * with camelCase JSON keys via Newtonsoft.Json.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Holidays of a segment. HOLIDAY_YEAR is a year or "*" for every year.
    /// </summary>
    public class SPS_HOLIDAY
    {
        [JsonProperty("id")]
        public long ID { get; set; }

        [Required]
        [StringLength(40)]
        [JsonProperty("segment")]
        public string SEGMENT { get; set; } = string.Empty;

        /// <summary>
        /// Year, month and day are strings of up to 10 characters, so the year can hold "*" as well
        /// as a number.
        /// </summary>
        [Required]
        [StringLength(10)]
        [JsonProperty("holidayYear")]
        public string HOLIDAY_YEAR { get; set; } = string.Empty;

        [Required]
        [StringLength(10)]
        [JsonProperty("holidayMonth")]
        public string HOLIDAY_MONTH { get; set; } = string.Empty;

        /// <summary>
        /// Nothing in this class checks that month and day parse as numbers or form a real date.
        /// </summary>
        [Required]
        [StringLength(10)]
        [JsonProperty("holidayDay")]
        public string HOLIDAY_DAY { get; set; } = string.Empty;

        [StringLength(256)]
        [JsonProperty("holidayName")]
        public string? HOLIDAY_NAME { get; set; }
    }
}
