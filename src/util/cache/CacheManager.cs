/*
 * Keeps a process-wide registry of named file caches. RegisterFileCache creates a caches/<name>
 * folder under the working directory, builds a FileCache and stores it by name, and GetFileCache
 * later looks it up by that name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NLog;

namespace SyncPlanLite.util.cache
{
    public static class CacheManager
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        private static Dictionary<String, ICache> _caches = new Dictionary<String, ICache>();

        public static void RegisterFileCache(String cacheName)
        {
            try
            {
                Directory.CreateDirectory(Path.Combine("caches", cacheName));

                var fileCache = new FileCache(cacheName);

                // A name that is already registered makes Add throw, and the catch below only logs
                // it, so the first cache stays registered.
                _caches.Add(cacheName, fileCache);
            }
            catch (Exception ex)
            {
                Log.Warn("Exception occurred during initializing file cache: " + ex.Message);
                
            }
        }

        public static FileCache? GetFileCache(String name)
        {
            if(_caches.TryGetValue(name, out var cache))
            {
                // Returns null when the entry under this name is some other ICache type.
                return cache as FileCache;
            }
            return null;
        }
    }
}
