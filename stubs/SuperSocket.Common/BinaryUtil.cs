// Stand-in for SuperSocket 1.6 (SuperSocket.Common), which is not served: only the members this
// tree calls, written from its callers.
using System;

namespace SuperSocket.Common
{
    public static class BinaryUtil
    {
        /// <summary>
        /// Copies length items from offset into a new array.
        /// </summary>
        public static T[] CloneRange<T>(this T[] source, int offset, int length)
        {
            var target = new T[length];
            Array.Copy(source, offset, target, 0, length);
            return target;
        }
    }
}
