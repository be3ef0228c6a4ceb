/*
 * Code-first entity for scenario versions, holding a status, finality flag and timestamps
 * alongside the required scenario name and version.
 */
namespace SyncPlanLite.model.codefirst
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    
    public  class CM_SCENARIO_VERSION
    {
        public  long ID { get; set; }
        [StringLength(40)]
        public  string DESCRIPTION { get; set; }
        public  Nullable<bool> IS_FINAL { get; set; }
        public  Nullable<System.DateTime> CONFIRM_TIME { get; set; }
        /// <summary>
        /// STATUS is limited to 20 characters, unlike the 40 used by the other text columns.
        /// </summary>
        [StringLength(20)]
        public  string STATUS { get; set; }
        public  Nullable<System.DateTime> CREATED_AT { get; set; }
        public  Nullable<System.DateTime> UPDATED_AT { get; set; }
        /// <summary>
        /// SCENARIO_NAME and VERSION are the two required fields; ID remains the key by convention.
        /// </summary>
        [Required]
        [StringLength(40)]
        public  string SCENARIO_NAME { get; set; } = string.Empty;
        [Required]
        [StringLength(40)]
        public  string VERSION { get; set; } = string.Empty;
    }
}
