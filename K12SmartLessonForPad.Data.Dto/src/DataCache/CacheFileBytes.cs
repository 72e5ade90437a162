/*
 * Keeps the bytes of at most two files in memory, keyed by file name. Add runs under a lock: it
 * replaces the buffer of a known name in place, or evicts one entry before adding a new name.
 */
namespace K12SmartLessonForPad.Data.Dto.DataCache
{
    using System.Collections.Generic;
    using System.Linq;

    public class CacheFileBytes
    {
        private static Dictionary<string, byte[]> _cache = new Dictionary<string, byte[]>();
        private static object _lock = new object();

        public static void Add(string fileName, byte[] buffer)
        {
            lock (_lock)
            {
                if (_cache.ContainsKey(fileName))
                {
                    _cache[fileName] = buffer;
                    return;
                }

                // When two entries are held, the entry enumerated first is removed before the add,
                // so the count never exceeds two.
                if (_cache.Count >= 2)
                {
                    var firstOfF = _cache.FirstOrDefault();
                    _cache.Remove(firstOfF.Key);
                }

                _cache.Add(fileName, buffer);
            }
        }

        public static byte[] GetCache(string fileName)
        {
            if (_cache.ContainsKey(fileName))
            {
                return _cache[fileName];
            }

            // An unknown name returns null instead of throwing.
            return null;
        }

        public static bool IsContained(string fileName)
        {
            return _cache.ContainsKey(fileName);
        }
    }
}
