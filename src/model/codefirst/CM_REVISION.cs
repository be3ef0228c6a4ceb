/*
 * Code-first entity for the CM_REVISION table. It is keyed by REV and links each revision to its
 * audit rows in three audit entity sets.
 */
namespace SyncPlanLite.model.codefirst
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    
    [Table("CM_REVISION")]
    public  class CM_REVISION
    {
        /// <summary>
        /// Creates empty collections so a new instance never has null navigation sets before EF
        /// loads them.
        /// </summary>
        public  CM_REVISION()
        {
            this.spp_operation_aud = new HashSet<SPP_OPERATION_AUD>();
            this.spp_operation_schedule_aud = new HashSet<SPP_OPERATION_SCHEDULE_AUD>();
            this.sps_item_aud = new HashSet<SPS_ITEM_AUD>();
        }
    
        /// <summary>
        /// [Key] makes REV the primary key explicitly, since its name does not follow the ID
        /// convention.
        /// </summary>
        [Key]
        public  long REV { get; set; }
        public  Nullable<long> TIMESTAMP { get; set; }
    
        public  virtual ICollection<SPP_OPERATION_AUD> spp_operation_aud { get; set; }
        public  virtual ICollection<SPP_OPERATION_SCHEDULE_AUD> spp_operation_schedule_aud { get; set; }
        public  virtual ICollection<SPS_ITEM_AUD> sps_item_aud { get; set; }
    }
}
