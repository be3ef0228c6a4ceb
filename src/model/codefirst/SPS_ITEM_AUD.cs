using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Audit rows of the item master, one per item and revision (key ID, REV).
    /// </summary>
    public class SPS_ITEM_AUD
    {
        public long ID { get; set; }

        public long REV { get; set; }

        public byte? REVTYPE { get; set; }

        /// <summary>
        /// The revision this row belongs to, joined through REV.
        /// </summary>
        public virtual CM_REVISION REVINFO { get; set; }
    }
}
