using System;
using System.Runtime.InteropServices;

namespace K12AlroTixWritingPad.Models
{
    /// <summary>
    /// Reads a key packet after a WIFICLIENTINFO: a 20-byte mac, then a 4-byte key value.
    /// </summary>
    public class DevKeyDataModel
    {
        public KeyConstants keyType { get; private set; }
        public byte[] mac { get; private set; }

        public DevKeyDataModel (IntPtr sourceBasePtr, int length)
        {
            var SourcePtr = new IntPtr(sourceBasePtr.ToInt64() + length);
            mac = new byte[20];
            Marshal.Copy(SourcePtr, mac, 0, mac.Length);
            int pkey = (int)Marshal.PtrToStructure(new IntPtr(SourcePtr.ToInt64() + mac.Length), typeof(int));
            length += mac.Length;
            // The full key value is kept, so Confirm (1024) and Clear (2048) appear
            // here; 0x301 gives A plus Up and Down bits.
            keyType = (KeyConstants)pkey;
            LogHelper.Debug($"handWritingData:DevKeyDataModel  " +
                $"pkey:{pkey},  keyType:{keyType},  mac:{ BitConverter.ToString(mac)},  length:{length}");
        }
    }
}
