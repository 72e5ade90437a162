/*
 * Frames an object for sending: it is serialized to JSON, encoded as UTF-8, and prefixed with its
 * byte length. The length is a 4-byte int from BitConverter, which uses the machine's byte order;
 * on x86 a 10-byte body gives 14 bytes starting 0A 00 00 00.
 */
using Newtonsoft.Json;
using System;
using System.Text;

namespace K12SmartLessonForPad.Forms.Utility
{
    public class MultiPackageHelper
    {
        /// <summary>
        /// 构建
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] Build(object data)
        {
            string json = JsonConvert.SerializeObject(data);
            byte[] array = Encoding.UTF8.GetBytes(json);
            byte[] array2 = BitConverter.GetBytes(array.Length);
            // The 4 matches the size of the int that BitConverter.GetBytes returns for the length.
            byte[] array3 = new byte[4 + array.Length];
            Array.Copy(array2, 0, array3, 0, array2.Length);
            Array.Copy(array, 0, array3, array2.Length, array.Length);
            return array3;
        }
    }
}
