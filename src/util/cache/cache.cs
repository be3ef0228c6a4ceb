/*
 * Plain data holders for cache entries: metadata with a key and a last write time, and an item
 * that adds the byte contents.
 */
using System;
using System.Data.Common;

namespace SyncPlanLite.util.cache
{
    public class CacheItemMetaData
    {
        public string Key { get; set; } = string.Empty;
        public DateTime LastWriteTime { get; set; }
    }

    public class CacheItem : CacheItemMetaData
    {
        public Boolean IsEmpty()
        {
            // True only when the contents and the key are both empty.
            return Contents.Length == 0 && String.IsNullOrEmpty(Key);
        }

        public byte[] Contents { get; set;} = Array.Empty<byte>();
    }
}
