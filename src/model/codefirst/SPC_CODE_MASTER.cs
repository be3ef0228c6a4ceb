/*
 * Code-first entity for code master rows, where CODE, GROUP_CODE and CATEGORY are required and
 * limited to 40 characters.
 */
namespace SyncPlanLite.model.codefirst
{
    using Newtonsoft.Json;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    
    public  class SPC_CODE_MASTER
    {
        public  long ID { get; set; }
        [Required]
        [StringLength(40)]
        public  string CODE { get; set; } = string.Empty;
        /// <summary>
        /// The JsonProperty attribute renames only GROUP_CODE to "groupCode" in Newtonsoft.Json
        /// output and input; every other property keeps its upper-case name.
        /// </summary>
        [Required]
        [StringLength(40)]
        [JsonProperty("groupCode")]
        public  string GROUP_CODE { get; set; } = string.Empty;
        [Required]
        [StringLength(40)]
        public  string CATEGORY { get; set; } = string.Empty;
        [StringLength(40)]
        public  string NAME { get; set; }
        /// <summary>
        /// DESCRIPTION allows up to 1024 characters, far more than the other text columns.
        /// </summary>
        [StringLength(1024)]
        public  string DESCRIPTION { get; set; }
        [StringLength(40)]
        public  string CREATOR { get; set; }
        public  Nullable<System.DateTime> CREATED_AT { get; set; }
        [StringLength(40)]
        public  string UPDATER { get; set; }
        public  Nullable<System.DateTime> UPDATED_AT { get; set; }
    }
}
