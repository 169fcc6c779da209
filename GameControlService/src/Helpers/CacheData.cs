/*
 * Stores Boolean flags by string key in one static in-memory cache that the whole process shares.
 */
using Microsoft.Extensions.Caching.Memory;

namespace GameControlService.Helpers
{
    public class CacheData
    {
        // Create the cache.
        private static readonly MemoryCache _cache = new MemoryCache(new MemoryCacheOptions());

        public static void SetValue(string Key, bool value) => _cache.Set(Key, value);

        /// <summary>
        /// Returns null for a key that was never set, so callers can tell an unset flag from a
        /// stored false.
        /// </summary>
        public static bool? GetValue(string Key)
        {
            if (_cache.TryGetValue(Key, out bool value))
            {
                return value;
            }
            else
            {
                return null;
            }
        }
    }
}
