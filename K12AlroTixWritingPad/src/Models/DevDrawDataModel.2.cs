/*
 * Reads a pen sample from a client-data packet. After the WIFICLIENTINFO header come 20 bytes of
 * MAC and then a PENPACKET, whose x, y and pressure are kept along with the MAC and the given
 * strMac.
 */
using K12AlroTixWritingPad.Interops;
using System;
using System.Runtime.InteropServices;

namespace K12AlroTixWritingPad.Models
{
    public class DevDrawDataModel
    {
        public ushort x { get; private set; }
        public ushort y { get; private set; }
        public ushort pressure { get; private set; }
        public byte[] mac { get; private set; }
        public string strMac { get; private set; }
        public DevDrawDataModel(string strMac,IntPtr sourceBasePtr, int length)
        {
            this.strMac = strMac;
            var SourcePtr = new IntPtr(sourceBasePtr.ToInt64() + length);
            mac = new byte[20];
            Marshal.Copy(SourcePtr, mac, 0, mac.Length);
            // The PENPACKET sits at the header size plus 20. Incrementing length afterwards only
            // affects the logged number.
            PENPACKET penPacket = (PENPACKET)Marshal.PtrToStructure(new IntPtr(SourcePtr.ToInt64() + mac.Length), typeof(PENPACKET));
            length += mac.Length;
            x = penPacket.x;
            y = penPacket.y;
            pressure = penPacket.pre;
            LogHelper.Debug($"handWritingData:DevDrawDataModel  " +
                $"x:{x},  y:{y},  pressure:{pressure},  mac:{ BitConverter.ToString(mac)},  length:{length}");
        }
    }
}
