// Stand-in for the clicker base station, a USB HID device (vendor 0x0483, product 0x5750). The
// answer adapter's HID layer (005 HIDDevice.FindDevice) opens this stream in place of the USB device
// when the appSetting AnswerAdapterDevice names this type. Written from this project's frames only
// (005 BulidCommond, AnalyzeCommond, BaseManager): it reads the 65-byte output reports the PC writes
// (report id 0, then a 64-byte frame), answers the base's own commands (base info, channel) from its
// state, acknowledges for the clickers it has heard from the frames the PC sends them, keeps the
// question the PC broadcasts, and hands the PC, as input reports, the clicker events a person or a
// test gives it on a loopback port (ClickerLines.cs).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace K12BaseStation.StandIn
{
    public partial class BaseStationStream : Stream
    {
        private const int FrameLength = 64;

        // Command ids (data[0] of a frame), as the project numbers them.
        private const byte ACKO = 0xFF, WKDL = 0x01, SDWK = 0x03, GDDL = 0x04, SDGD = 0x06, EXDL = 0x09, SDEX = 0x0A,
            STNO = 0x0B, DLHZ = 0x0C, GTBI = 0x0D, SDBI = 0x0E, STBC = 0x0F, HOME = 0x12, CNSG = 0x22, WCMD = 0x25,
            HEBA = 0x26, RSCM = 0x29, DVOL = 0x30;

        /// <summary>
        /// The base's own address: the head of every frame it answers for itself.
        /// </summary>
        public static readonly byte[] BaseMac = { 0xB5, 0x7A, 0x30, 0x00, 0x12, 0x01 };
        public const string BaseName = "K12BASE";
        public const int DefaultChannel = 8;
        private static readonly byte[] SerialNumber = Encoding.ASCII.GetBytes("K12BS2020001");
        private const string ProductionDate = "20200601";
        private const string Version = "HW2.0 FW1.3";
        private const byte RepeatTime = 3;

        private readonly BlockingCollection<byte[]> toPc = new BlockingCollection<byte[]>();
        private readonly object state = new object();
        private int channel = DefaultChannel;
        private byte[] power = { 0x00, 0x0A };
        private short packetNumber;
        // The clickers heard from (address in hex) and the student number each holds.
        private readonly Dictionary<string, string> clickers = new Dictionary<string, string>();
        // The question on the clickers (the EXDL, WKDL or GDDL data the PC broadcast), null if none.
        private byte[] question;

        public BaseStationStream()
        {
            StartListening();
        }

        /// <summary>
        /// Blocks until the base has a report for the PC; 0 once the device is closed.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            if (!toPc.TryTake(out var report, Timeout.Infinite))
                return 0;
            int n = Math.Min(count, report.Length);
            Array.Copy(report, 0, buffer, offset, n);
            return n;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // Byte 0 is the report id.
            var frame = new byte[Math.Max(count - 1, 0)];
            Array.Copy(buffer, offset + 1, frame, 0, frame.Length);
            var data = Unframe(frame);
            // A frame damaged on the way is dropped: the PC sends it again or times out.
            if (data == null)
                return;
            lock (state)
                Handle(frame.Skip(2).Take(6).ToArray(), data);
        }

        private static byte[] Unframe(byte[] frame)
        {
            if (frame.Length < 12 || frame[0] != 0xA0 || frame[1] != 0xE0)
                return null;
            int n = frame[8];
            if (n == 0 || frame.Length < 12 + n || Crc8(frame, 8, n + 1) != frame[9 + n] || frame[10 + n] != 0xDE || frame[11 + n] != 0xAF)
                return null;
            return frame.Skip(9).Take(n).ToArray();
        }

        private void Handle(byte[] address, byte[] data)
        {
            switch (data[0])
            {
                case GTBI:
                    Send(BaseMac, BaseInfo(), true);
                    break;
                case STBC:
                    channel = data[1];
                    power = new[] { data[2], data[3] };
                    Send(BaseMac, new[] { ACKO, STBC }, false);
                    break;
                case EXDL:
                case WKDL:
                case GDDL:
                    question = data;
                    break;
                case HOME:
                    question = null;
                    break;
                case RSCM:
                    // The PC repeating an earlier command: its id and data follow.
                    if (data.Length > 1)
                        Handle(address, data.Skip(1).ToArray());
                    break;
                default:
                    // A frame for one clicker, which acknowledges it through the base if it is in range.
                    string key = Hex(address);
                    if (!clickers.ContainsKey(key))
                        break;
                    if (data[0] == STNO)
                        clickers[key] = Encoding.ASCII.GetString(data, 1, Math.Min(6, data.Length - 1)).TrimEnd('\0');
                    var ack = new List<byte> { ACKO, data[0] };
                    // A character acknowledged names itself (its two GBK bytes).
                    if (data[0] == DLHZ)
                        ack.AddRange(data.Skip(1).Take(2));
                    Send(address, ack.ToArray(), false);
                    break;
            }
        }

        /// <summary>
        /// The base info reply: serial, address, production date, version, channel, name, power and
        /// repeat time.
        /// </summary>
        private byte[] BaseInfo()
        {
            var data = new byte[50];
            data[0] = SDBI;
            Array.Copy(SerialNumber, 0, data, 1, 12);
            Array.Copy(BaseMac, 0, data, 13, 6);
            Array.Copy(Field(ProductionDate, 8), 0, data, 19, 8);
            Array.Copy(Field(Version, 11), 0, data, 27, 11);
            data[38] = (byte)channel;
            Array.Copy(Field(BaseName, 8), 0, data, 39, 8);
            data[47] = power[0];
            data[48] = power[1];
            data[49] = RepeatTime;
            return data;
        }

        /// <summary>
        /// Frames data from an address for the PC: header, address, length, data, CRC8 over length and
        /// data, tail; data frames (not acknowledgements) also carry a packet number after the tail,
        /// by which the PC drops repeats. Garbled flips a bit of the data after the CRC is taken.
        /// </summary>
        private void Send(byte[] address, byte[] data, bool numbered, bool garbled = false)
        {
            int n = data.Length;
            var frame = new byte[FrameLength];
            frame[0] = 0xA0;
            frame[1] = 0xE0;
            Array.Copy(address, 0, frame, 2, 6);
            frame[8] = (byte)n;
            Array.Copy(data, 0, frame, 9, n);
            frame[9 + n] = Crc8(frame, 8, n + 1);
            frame[10 + n] = 0xDE;
            frame[11 + n] = 0xAF;
            if (numbered)
            {
                if (++packetNumber == 0)
                    packetNumber = 1;
                Array.Copy(BitConverter.GetBytes(packetNumber), 0, frame, 12 + n, 2);
            }
            if (garbled)
                frame[8 + n] ^= 0x01;
            var report = new byte[FrameLength + 1];
            Array.Copy(frame, 0, report, 1, FrameLength);
            try
            {
                toPc.Add(report);
            }
            catch (InvalidOperationException)
            {
                // Closed: nobody reads any more.
            }
        }

        /// <summary>
        /// CRC-8/CCITT (polynomial 0x07, most significant bit first, starting at 0).
        /// </summary>
        private static byte Crc8(byte[] bytes, int start, int count)
        {
            int crc = 0;
            for (int i = start; i < start + count; i++)
            {
                crc ^= bytes[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = ((crc & 0x80) != 0 ? (crc << 1) ^ 0x07 : crc << 1) & 0xFF;
            }
            return (byte)crc;
        }

        private static byte[] Field(string text, int width)
        {
            var field = new byte[width];
            var bytes = Encoding.ASCII.GetBytes(text ?? "");
            Array.Copy(bytes, field, Math.Min(width, bytes.Length));
            return field;
        }

        private static string Hex(byte[] bytes)
        {
            return BitConverter.ToString(bytes);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                StopListening();
                toPc.CompleteAdding();
            }
            base.Dispose(disposing);
        }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
