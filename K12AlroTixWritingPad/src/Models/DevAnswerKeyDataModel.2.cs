/*
 * Parses an answer-key packet that follows the WIFICLIENTINFO header: 20 bytes of MAC, then an
 * int. In that int, the top byte is the first chosen option, the next byte is the second option,
 * and bits 8 to 15 are the question index. The answer counts as single when bits 20 to 23 are
 * clear.
 */
using System;
using System.Runtime.InteropServices;

namespace K12AlroTixWritingPad.Models
{
    public class DevAnswerKeyDataModel
    {
        /// <summary>
        /// tru:單點 false:多點
        /// </summary>
        public bool isSingle { get; private set; }
        /// <summary>
        /// 按鍵
        /// </summary>
        public string key { get; private set; }
        /// <summary>
        /// 題號index
        /// </summary>
        public int index { get; private set; }
        public byte[] mac { get; private set; }

        public DevAnswerKeyDataModel(IntPtr sourceBasePtr, int length)
        {
            // length is the header size passed in by DevDataModel and is added to the base pointer
            // to reach the MAC. The later increment only changes the logged value.
            var SourcePtr = new IntPtr(sourceBasePtr.ToInt64() + length);
            mac = new byte[20];
            Marshal.Copy(SourcePtr, mac, 0, mac.Length);
            int pkey = (int)Marshal.PtrToStructure(new IntPtr(SourcePtr.ToInt64() + 20), typeof(int));
            length += 20;
            // pkey 0x41420500 gives 0x400000 >> 16 = 0x40, so it is multi with key "AB" and index
            // 5. pkey 0x41000300 gives single with key "A" and index 3.
            isSingle = ((pkey & 0xf00000) >> 16) == 0;
            var keys = new string[2];
            keys[0] = ConvertAnswerKeyCode((int)(pkey & 0xff000000));
            keys[1] = ConvertAnswerKeyCode(pkey & 0xff0000);
            key = isSingle ? keys[0] : keys[0] + keys[1];
            index = (pkey & 0xff00) >> 8;

            LogHelper.Debug($"DevAnswerKeyDataModel:key  " +
              $"pkey:{pkey},  isSingle:{isSingle}, " +
              $"key[0]:{keys[0]}, " +
              $"key[1]:{keys[1]}, " +
              $"index:{index}, " +
              $"mac:{ BitConverter.ToString(mac)}" +
              $",  length:{length}");
        }

        /// <summary>
        /// Maps either byte position to a letter A to G. Zero maps to the no-answer text, and any
        /// other value maps to an empty string.
        /// </summary>
        private string ConvertAnswerKeyCode(int key)
        {
            switch (key)
            {
                default:
                    return "";
                case 0x41000000:
                    return "A";
                case 0x42000000:
                    return "B";
                case 0x43000000:
                    return "C";
                case 0x44000000:
                    return "D";
                case 0x45000000:
                    return "E";
                case 0x46000000:
                    return "F";
                case 0x47000000:
                    return "G";
                case 0x410000:
                    return "A";
                case 0x420000:
                    return "B";
                case 0x430000:
                    return "C";
                case 0x440000:
                    return "D";
                case 0x450000:
                    return "E";
                case 0x460000:
                    return "F";
                case 0x470000:
                    return "G";
                case 0x0:
                    return "無";
            }
        }
    }
}
