/*
 * Code-first entity for user accounts, holding login id, name, credential fields, email, status
 * and timestamps, each with its own length limit.
 */
namespace SyncPlanLite.model.codefirst
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    
    public  class CM_USER
    {
        public  long ID { get; set; }
        /// <summary>
        /// LOGIN_ID is required and starts empty, so validation passes only on the non-null check
        /// until a value is set.
        /// </summary>
        [Required]
        [StringLength(40)]
        public  string LOGIN_ID { get; set; } = string.Empty;
        [StringLength(80)]
        public  string NAME { get; set; }
        /// <summary>
        /// PWD, SALT and API_KEY are stored as plain length-limited strings with no other
        /// attributes.
        /// </summary>
        [StringLength(128)]
        public  string PWD { get; set; }
        public  Nullable<System.DateTime> PASSWORD_EXPIRE { get; set; }
        [StringLength(40)]
        public  string SALT { get; set; }
        [StringLength(128)]
        public  string API_KEY { get; set; }
        [StringLength(254)]
        public  string EMAIL { get; set; }
        /// <summary>
        /// STATUS is required and capped at 8 characters.
        /// </summary>
        [Required]
        [StringLength(8)]
        public  string STATUS { get; set; } = string.Empty;
        public  Nullable<System.DateTime> CREATED_AT { get; set; }
        public  Nullable<System.DateTime> UPDATED_AT { get; set; }
    }
}
