/*
 * Holds one named parameter of a scenario, identified by scenario name, version and PARAM_CODE,
 * which are the only required fields. The attributes only state length limits, and nothing here
 * reads or converts PARAM_VALUE.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    public class SPP_PARAMETER
    {
        [Required]
        [StringLength(40)]
        public string SCENARIO_NAME { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        public string SCENARIO_VERSION { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        public string PARAM_CODE { get; set; } = string.Empty;

        [StringLength(40)]
        public string PARAM_NAME { get; set; }

        [StringLength(1024)]
        public string PARAM_VALUE { get; set; }

        [StringLength(10)]
        public string PARAM_TYPE { get; set; }

        [StringLength(2048)]
        public string PARAM_DESC { get; set; }

        /// <summary>
        /// DISPLAY and APPLY are plain flags and are false on a new instance.
        /// </summary>
        public bool DISPLAY { get; set; }

        public bool APPLY { get; set; }

        [StringLength(40)]
        public string CREATOR { get; set; }

        public DateTime? CREATED_AT { get; set; }

        [StringLength(40)]
        public string UPDATER { get; set; }

        public DateTime? UPDATED_AT { get; set; }

        public long ID { get; set; }
    }
}
