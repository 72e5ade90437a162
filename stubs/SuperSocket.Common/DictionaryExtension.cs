// Stand-in for SuperSocket 1.6 (SuperSocket.Common), which is not served: only the members this
// tree calls, written from its callers.
using System.Collections.Generic;

namespace SuperSocket.Common
{
    public static class DictionaryExtension
    {
        /// <summary>
        /// The value stored under key as T, or default(T) when there is none.
        /// </summary>
        public static T GetValue<T>(this IDictionary<object, object> dictionary, object key)
        {
            object value;
            if (!dictionary.TryGetValue(key, out value))
                return default(T);
            return (T)value;
        }
    }
}
