/*
 * Base for persisted entities, holding change flags and '#'-joined composite keys.
 */
using System;

namespace SyncPlanLite.entity
{
    [Serializable]
    public class PersistableObject
    {
        public bool Added { get; set; } = false;

        public bool Updated { get; set; } = false;

        public bool Removed { get; set; } = false;
        
        public bool IsRefresh { get; set; } = false;

        /** <summary>
         * Determines whether the object is modified (added, removed, or modified)
         * </summary>
         */
        public virtual bool IsModified()
        {
            // IsRefresh is not counted, so an object flagged only for refresh reports as
            // unmodified.
            return Added || Updated || Removed;
        }
        
        /// <summary>
        /// GetKey("A", "B") gives "A#B" and SplitKey reverses it. A part that itself contains '#'
        /// splits into extra pieces.
        /// </summary>
        public static string GetKey(params string[] keys)
        {
            return string.Join('#', keys);
        }

        public static string[] SplitKey(string key)
        {
            return key.Split('#');
        }

    }
}
