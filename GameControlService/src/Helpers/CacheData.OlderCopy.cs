/*
 * Keeps process-wide bool flags in one static MemoryCache shared by all callers. Entries are set
 * without expiration options, and GetValue returns null for a key that was never set, which lets
 * callers tell "unset" apart from false.
 */
using Microsoft.Extensions.Caching.Memory;

namespace GameControlService.Helpers
{
	public class CacheData
	{
		private static readonly MemoryCache _cache = new MemoryCache(new MemoryCacheOptions());

		public static void SetValue(string Key, bool value)
		{
			_cache.Set(Key, value);
		}

		public static bool? GetValue(string Key)
		{
			if (_cache.TryGetValue<bool>(Key, out var value))
			{
				return value;
			}
			return null;
		}
	}
}
