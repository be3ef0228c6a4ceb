/*
 * Holds a revision number and its numeric timestamp as a persistable record.
 */
using System;

namespace SyncPlanLite.entity
{
    [Serializable]
    public class Revinfo : PersistableObject
    {
        public long Rev { get; set; }
        public long Timestamp { get; set; }        
    }
}
