/*
 * Keeps a per-name disk cache in which each item is a file under caches/<Name>, with an in-memory
 * map from file name to last write time. Fetch fills that map from the directory, and PutItem
 * writes a file and records it. The lookup and filter methods read only the map, while GetItem
 * reads the file itself. Keys are turned into file names with ConvertKey, and GetItem turns them
 * back with RevertKey.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NLog;

namespace SyncPlanLite.util.cache
{
    public class FileCache : ICache
    {
        private static Logger _log = LogManager.GetCurrentClassLogger();
        public const string Location = "caches";
        /// <summary>
        /// Keyed by the converted file name, not by the caller's original key.
        /// </summary>
        private readonly Dictionary<string, CacheItemMetaData> _cacheItemMetaData;
        public string Name { get; set; }

        public FileCache(string name)
        {
            Name = name;
            _cacheItemMetaData = new Dictionary<string, CacheItemMetaData>();
        }

        private string GetFileLocation()
        {
            return Path.Combine(Location, Name);
        }

        /// <summary>
        /// Fetch only adds or overwrites entries. Map entries whose files have since disappeared
        /// stay in the map.
        /// </summary>
        public void Fetch()
        {
            try
            {
                // A missing directory throws here. The catch below logs it and leaves the map
                // unchanged.
                var files = Directory.GetFiles(GetFileLocation());
                foreach (var file in files)
                {
                    var filename = Path.GetFileName(file);
                    var updateTime = File.GetLastWriteTime(file);
                    _cacheItemMetaData[filename] = new CacheItemMetaData { Key = filename, LastWriteTime = updateTime };
                }
            }
            catch (Exception ex)
            {
                _log.Warn("Exception occurred during fetching file cache: " + ex.Message);
            }
        }

        public bool Contains(string key)
        {
            return _cacheItemMetaData.ContainsKey(key);
        }

        public List<string> GetKeys()
        {
            return new List<string>(_cacheItemMetaData.Keys);
        }

        public List<CacheItemMetaData> GetItemsNewerThan(DateTime time)
        {
            // Both filters compare strictly, so an item whose time equals the argument is in
            // neither list.
            return _cacheItemMetaData.Where(cimd => { var (_, value) = cimd; return value.LastWriteTime > time; }).Select(cimd => { var (_, value) = cimd; return value; }).ToList();
        }

        public List<CacheItemMetaData> GetItemsOlderThan(DateTime time)
        {
            return _cacheItemMetaData.Where(cimd => { var (_, value) = cimd; return value.LastWriteTime < time; }).Select(cimd => { var (_, value) = cimd; return value; }).ToList();
        }

        /// <summary>
        /// Returns the incoming entries that are unknown here or newer than the local copy. Keys
        /// are matched exactly against the converted file names, so incoming keys must be in the
        /// same converted form to match.
        /// </summary>
        public List<CacheItemMetaData> GetItemsToBeRefreshed(List<CacheItemMetaData> metaData)
        {
            return
                metaData.Where(
                    cimd =>
                    !_cacheItemMetaData.ContainsKey(cimd.Key) || _cacheItemMetaData[cimd.Key].LastWriteTime < cimd.LastWriteTime)
                .ToList();
        }

        public CacheItem GetItem(string key)
        {
            try
            {
                // The key is taken as a file name, in converted form, while the returned item's
                // Key is reverted back to the original form.
                var location = Path.Combine(GetFileLocation(), key);
                var writeTime = File.GetCreationTime(location);
                var contents = File.ReadAllBytes(location);
                var cacheItem = new CacheItem
                {
                    Key = RevertKey(key),
                    LastWriteTime = writeTime,
                    Contents = contents
                };
                return cacheItem;
            }
            catch (Exception ex)
            {
                _log.Warn("Exception occurred during reading file cache: " + ex.Message);
            }
            // Any read failure yields a default CacheItem instead of throwing.
            return new CacheItem();
        }

        public List<CacheItem> GetItems()
        {
            // Passes the stored converted keys, which is the form GetItem expects.
            return _cacheItemMetaData.Select(cimd => { var (_, value) = cimd; return GetItem(value.Key); }).ToList();
        }

        public byte[] GetContents(string key)
        {
            return GetItem(key).Contents;
        }

        public virtual void PutItem(string key, byte[] contents)
        {
            try
            {
                var convertedKey = ConvertKey(key);
                File.WriteAllBytes(Path.Combine(GetFileLocation(), convertedKey), contents);
                // This line runs only after a successful write, because the write throws first.
                // Its time is the clock's, not the file's.
                _cacheItemMetaData[convertedKey] = new CacheItemMetaData { Key = convertedKey, LastWriteTime = DateTime.Now };
            }
            catch (Exception ex)
            {
                _log.Warn("Exception occurred during put item to file cache: " + ex.Message);
            }
        }

        /// <summary>
        /// Maps characters that Windows forbids in file names to their fullwidth forms, for example
        /// "a/b:c" becomes "a／b：c".
        /// </summary>
        public static string ConvertKey(string key)
        {
            return key.Replace("/", "／")
                .Replace("\\", "＼")
                .Replace(":", "：")
                .Replace("*", "＊")
                .Replace("?", "？")
                .Replace("\"", "＂")
                .Replace("<", "＜")
                .Replace(">", "＞")
                .Replace("|", "｜");
        }

        /// <summary>
        /// Inverse of ConvertKey. A key that already contained fullwidth characters comes back with
        /// ASCII ones.
        /// </summary>
        public static string RevertKey(string key)
        {
            return key.Replace("／", "/")
                .Replace("＼", "\\")
                .Replace("：", ":")
                .Replace("＊", "*")
                .Replace("？", "?")
                .Replace("＂", "\"")
                .Replace("＜", "<")
                .Replace("＞", ">")
                .Replace("｜", "|");
        }
    }
}
