/*
 * Static helpers shared by the adapter: text and hex conversions that swallow failures into
 * fallback values, byte-array comparison, assembly of 64-byte device frames with a CRC-8 over the
 * payload, and 16×16 glyph lookup in BaseManager's FontLib. GetConvertFontName and
 * FindMatrixFromGBK both use GetLocation to turn a two-byte GBK code into a 32-byte glyph offset.
 * ColPositiveMatrix and BitArrayConvertByte then reorder a glyph's bits.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;

namespace K12AnswerAdapter
{
    public class Common
    {
        /// <summary>
        /// Decoding errors, including null input, yield an empty string. Trim runs before NULs are
        /// removed, so "AB \0" ends as "AB " with its space kept.
        /// </summary>
        public static string ByteConvertToString(byte[] bytes, string encoding = ConstantManager.ASCII)
        {
            string result = string.Empty;
            try
            {
                result = Encoding.GetEncoding(encoding).GetString(bytes).Trim();
            }
            catch (Exception)
            {
            }
            return result.Replace("\0", "");
        }

        /// <summary>
        /// Null or empty input gives an empty array, but an encoding name the platform rejects
        /// leaves result null.
        /// </summary>
        public static byte[] StringConvertToByte(string data, string encoding = ConstantManager.ASCII)
        {
            byte[] result = null;
            try
            {
                if (string.IsNullOrEmpty(data))
                {
                    return new byte[0];
                }
                result = Encoding.GetEncoding(encoding).GetBytes(data);
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// {0x0A, 0xFF} becomes "0A FF"; TrimEnd drops the trailing separator, and null gives an
        /// empty string.
        /// </summary>
        public static string ByteConvertToHexStr(byte[] bytes, char space = ' ')
        {
            string result = string.Empty;
            try
            {
                if (bytes != null)
                {
                    for (int index = 0; index < bytes.Length; index++)
                    {
                        result += bytes[index].ToString("X2");
                        result += space.ToString();
                    }
                }
            }
            catch (Exception)
            {
            }
            return result.TrimEnd(space);
        }

        /// <summary>
        /// Inverse of ByteConvertToHexStr: "0A FF" gives {0x0A, 0xFF}. Any failure, including null
        /// input, returns a new six-byte array, the size of a device address.
        /// </summary>
        public static byte[] HexStrConvertToBytes(string data, char space = ' ')
        {
            try
            {
                string[] strs = data.Split(space);
                byte[] result = new byte[strs.Length];
                if (strs != null)
                {
                    for (int index = 0; index < strs.Length; index++)
                    {
                        result[index] = Convert.ToByte(strs[index], 16);
                    }
                }
                return result;
            }
            catch (Exception)
            {
                return new byte[6];
            }
        }

        public static string ByteConvertToHexStr(byte bytes)
        {
            string result = string.Empty;
            try
            {
                result = bytes.ToString("X2");
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Same parse with a fixed space separator, but failure returns an empty array instead of
        /// six bytes.
        /// </summary>
        public static byte[] HexStrConvertToByte(string str)
        {
            try
            {
                string[] strs = str.Split(' ');
                byte[] bytes = new byte[strs.Length];
                for (int index = 0; index < strs.Length; index++)
                {
                    bytes[index] = Convert.ToByte(strs[index], 16);
                }
                return bytes;
            }
            catch (Exception)
            {
                return new byte[0];
            }
        }

        /// <summary>
        /// Returns false for a null argument or for different lengths. Otherwise every element is
        /// checked without early exit, so {1,2} against {1,3} is false and two empty arrays are
        /// true.
        /// </summary>
        public static bool CompareBytes(byte[] ary1, byte[] ary2)
        {
            bool result = true;
            try
            {
                if (ary1 == null)
                {
                    return false;
                }

                if (ary2 == null)
                {
                    return false;
                }

                if (ary1.Length == ary2.Length)
                {
                    for (int i = 0; i < ary1.Count(); i++)
                    {
                        if (ary1[i] != ary2[i])
                        {
                            result = false;
                        }
                    }
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Frame layout in 64 bytes: 0xA0 0xE0, six address bytes at 2–7, payload from 8, then the
        /// CRC-8 (CCITT) of the payload alone, then 0xDE 0xAF, with the rest zero. A 4-byte payload
        /// puts the CRC at 12 and the trailer at 13–14. Payloads over 53 bytes do not fit and
        /// throw.
        /// </summary>
        internal static byte[] BuildCommand(byte[] mac_address, byte[] data)
        {
            byte[] bytes = new byte[64];
            bytes[0] = 0xa0;
            bytes[1] = 0xe0;
            System.Array.Copy(mac_address, 0, bytes, 2, 6);
            System.Array.Copy(data, 0, bytes, 8, data.Length);

            // The payload is copied back out of the frame so the checksum covers exactly bytes 8
            // to 8+length−1; the CRC table is rebuilt on every call.
            byte[] cmd = new byte[data.Length];
            System.Array.Copy(bytes, 8, cmd, 0, cmd.Length);            
            CRC8Calc crc8 = new CRC8Calc(CRC8_POLY.CRC8_CCITT);
            bytes[8 + data.Length] = crc8.Checksum(cmd);

            bytes[8 + data.Length + 1] = 0xde;
            bytes[8 + data.Length + 2] = 0xaf;
            return bytes;
        }

        //2011-07-07 过滤显示点阵不支持的文件
        public static string GetConvertFontName(string name, bool flag)
        {
            // Each character is tested in turn, and Replace handles all its copies at once. When
            // flag is false, characters that do not encode as two GBK bytes are removed, so plain
            // ASCII is dropped. When flag is true, such characters are replaced by the character
            // GBK decodes from byte 0x16, but only if they take more than one byte. Two-byte
            // characters without a FontLib glyph get the same treatment. Example: "A中" with flag
            // false gives "中" if the glyph exists.
            string resultName = name?.Clone() as string;
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }
            for (int i = 0; i < name.Length; i++)
            {
                string str = name.Substring(i, 1);
                byte[] barr = Common.StringConvertToByte(str, "gbk");
                if (barr.Length != 2)
                {
                    if (flag)
                    {
                        if (barr.Length > 1)
                        {
                            resultName = resultName.Replace(str, Encoding.GetEncoding("gbk").GetString(new byte[] { 0x16 }));
                        }
                    }
                    else
                    {
                        resultName = resultName.Replace(str, "");
                    }
                }
                else
                {
                    var findData = Common.GetLocation(str);
                    if (findData < 0)
                    {
                        if (flag)
                        {
                            resultName=resultName.Replace(str, Encoding.GetEncoding("gbk").GetString(new byte[] { 0x16 }));
                        }
                        else
                        {
                            resultName = resultName.Replace(str, "");                            
                        }
                    }
                }
            }
            return resultName;
        }


        /// <summary>
        /// Requires exactly 32 bytes, else returns null. The source is read as 16 rows of two
        /// bytes, and result byte i holds one column with the top row in bit 7. For i 0–7 the
        /// column comes from the left byte of rows 0–7, for i 8–15 from the right byte, and i 16–31
        /// do the same for rows 8–15. A source whose only set bit is byte 0 = 0x80 gives result[0]
        /// = 0x80.
        /// </summary>
        public static byte[] ColPositiveMatrix(byte[] source)
        {
            if ((source == null) || (source.Length != 32))
            {
                return null;
            }
            byte[] result = new byte[32];
            for (int i = 0; i < result.Length; i++)
            {
                BitArray temp = new BitArray(8);
                for (int j = 0; j < temp.Length; j++)
                {
                    int index = 7;		//对应矩阵中列的顺序
                    int nByte = j * 2;		//对应矩阵中字节的下标
                    if (i < 8)
                    {
                        index = 7 - i;
                    }
                    else if (i > 15 && i < 24)
                    {
                        index = 23 - i;
                        nByte += 16;
                    }
                    else if (i >= 8 && i <= 15)
                    {
                        index = 15 - i;
                        ++nByte;
                    }
                    else if (i >= 24)
                    {
                        index = 31 - i;
                        nByte += 17;
                    }
                    BitArray itemBit = new BitArray(new byte[] { source[nByte] });
                    temp.Set(7 - j, itemBit[index]);
                }
                result[i] = BitArrayConvertByte(temp);
            }
            return result;
        }

        /// <summary>
        /// Bit k of the array lands in bit k of the byte, because the value shifts right while each
        /// new bit enters at bit 7. So [true, then seven false] gives 0x01, and only the last eight
        /// bits of a longer array survive.
        /// </summary>
        public static byte BitArrayConvertByte(BitArray source)
        {
            byte result = 0;
            for (int i = 0; i < source.Length; i++)
            {
                result = (byte)(result >> 1 | (source[i] == true ? 0x80 : 0x00));
            }
            return result;
        }

        /// <summary>
        /// Returns a 32-byte copy of the glyph, or null when GetLocation finds none.
        /// </summary>
        public static byte[] FindMatrixFromGBK(string name)
        {
            int loc = GetLocation(name);
            if (loc < 0)
            {
                return null;
            }
            byte[] result = new byte[32];
            Array.Copy(BaseManager.GetInstance().FontLib, loc, result, 0, 32);            
            return result;
        }

        /// <summary>
        /// Offset = ((lead − 0x81) × 190 + trail − 64) × 32, using trail − 65 for trail bytes above
        /// 0x80. So 0x81 0x40 gives 0, and 0x82 0x81 gives (190 + 64) × 32 = 8128. A trail byte of
        /// 0x7F or 0x80, a string that is not two bytes, a missing FontLib or an offset past its
        /// end all give −1.
        /// </summary>
        private static int GetLocation(string name)
        {
            int loc = -1;
            //点阵文件为null
            if (BaseManager.GetInstance().FontLib == null)
            {
                return -1;
            }
            byte[] bytes = Common.StringConvertToByte(name, "gbk");
            if (bytes == null || bytes.Length != 2)
            {
                return -1;
            }
            if (bytes[1] < 0x7f) //小于
            {
                loc = ((bytes[0] - 0x81) * 190 + (bytes[1] - 64))*32;
            }
            if (bytes[1] > 0x80) //大于
            {
                loc = ((bytes[0] - 0x81) * 190 + (bytes[1] - 65))*32;
            }
            if (loc < 0 || (loc +32) > BaseManager.GetInstance().FontLib.Length)
            {
                return -1;
            }
            return loc;
        }
    }
}
