/*
 * String-keyed byte store: check or list keys, read an entry as a CacheItem or as raw bytes, or
 * write bytes.
 */
using System.Collections.Generic;

namespace SyncPlanLite.util.cache
{

    public interface ICache
    {
        public bool Contains(string key);
        public List<string> GetKeys();
        public CacheItem GetItem(string key);
        public byte[] GetContents(string key);
        public void PutItem(string key, byte[] contents);

    }

}
