/*
 * Declares a log level, a cache of byte contents keyed by string, and a network result status.
 */
namespace SyncPlanLite.util.performance
{
	public enum LogLevel
	{
		/// <summary>
		/// Values run from Error at 0 up to Info at 2, the reverse of declaration order.
		/// </summary>
		Info = 2,
		Warn = 1,
		Error = 0
	}
}
namespace SyncPlanLite.util.cache
{
	public interface ICache
	{
		bool Contains(string key);
		System.Collections.Generic.List<string> GetKeys();
		CacheItem GetItem(string key);
		byte[] GetContents(string key);
		void PutItem(string key, byte[] contents);
	}
}
namespace SyncPlanLite.util.performance
{
	public enum NetworkStatus
	{
		Success,
		Fail,
		Timeout
	}
}
