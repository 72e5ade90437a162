using System.IO;
using System.IO.Compression;

namespace K12SmartLessonForPad.Forms.Utility
{
    public static class GZipHelper
    {
        /// <summary>
        /// The bytes packed as one gzip stream.
        /// </summary>
        public static byte[] CompressByte(byte[] data)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(data, 0, data.Length);
                }
                return output.ToArray();
            }
        }
    }
}
