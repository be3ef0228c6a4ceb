/*
 * Code-first entity storing per-user name/value settings, keyed by ID and linked to a user only
 * through LOGIN_ID text.
 */
namespace SyncPlanLite.model.codefirst
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    
    public  class CM_USER_CONFIG
    {
        public  long ID { get; set; }
        [Required]
        [StringLength(40)]
        public  string LOGIN_ID { get; set; } = string.Empty;
        [Required]
        [StringLength(40)]
        public  string NAME { get; set; } = string.Empty;
        /// <summary>
        /// VALUE has no length limit and is not required, but it starts as empty rather than null.
        /// </summary>
        public  string VALUE { get; set; } = string.Empty;
        public  Nullable<System.DateTime> CREATED_AT { get; set; }
        public  Nullable<System.DateTime> UPDATED_AT { get; set; }
    }
}
