/*
 * Code-first entity for scenario records. NAME is the only required text, and most text columns
 * are limited to 40 characters.
 */
namespace SyncPlanLite.model.codefirst
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    
    public  class CM_SCENARIO
    {
        /// <summary>
        /// By EF convention, the property named ID is used as the primary key.
        /// </summary>
        public  long ID { get; set; }
        /// <summary>
        /// StringLength sets both the validation limit and the column size used by code-first
        /// mapping.
        /// </summary>
        [StringLength(40)]
        public  string SITE_NAME { get; set; }
        [StringLength(40)]
        public  string MODULE_NAME { get; set; }
        [StringLength(40)]
        public  string DESCRIPTION { get; set; }
        /// <summary>
        /// No StringLength here, so the column gets the provider's unbounded string type.
        /// </summary>
        public string EXTRA_INFO { get; set; }
        [StringLength(40)]
        public  string SEGMENT { get; set; }
        public  Nullable<bool> IS_FINAL { get; set; }
        public  Nullable<bool> IS_PUBLISHED { get; set; }
        public  Nullable<System.DateTime> CONFIRM_TIME { get; set; }
        public  Nullable<System.DateTime> CREATED_AT { get; set; }
        public  Nullable<System.DateTime> UPDATED_AT { get; set; }
        /// <summary>
        /// Required, and initialized to empty so that new instances are never null.
        /// </summary>
        [Required]
        [StringLength(40)]
        public  string NAME { get; set; } = string.Empty;
    }
}
