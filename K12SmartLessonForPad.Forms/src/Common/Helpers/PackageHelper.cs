using System;
using System.Text;

namespace K12SmartLesson.Common.Helpers
{
    /// <summary>
    /// Packs a message in the layout K12ReceiveFilter reads: a 14-byte header of the 2-byte UTF-8
    /// command key and three Int32 values in machine byte order (body length, total block count,
    /// block number), then the UTF-8 body. A message goes out as one block, 1 of 1.
    /// </summary>
    public static class PackageHelper
    {
        public static byte[] MessageToBytes(this string json, string key)
        {
            var body = Encoding.UTF8.GetBytes(json);
            var package = new byte[14 + body.Length];
            Encoding.UTF8.GetBytes(key, 0, 2, package, 0);
            Array.Copy(BitConverter.GetBytes(body.Length), 0, package, 2, 4);
            Array.Copy(BitConverter.GetBytes(1), 0, package, 6, 4);
            Array.Copy(BitConverter.GetBytes(1), 0, package, 10, 4);
            Array.Copy(body, 0, package, 14, body.Length);
            return package;
        }
    }
}
