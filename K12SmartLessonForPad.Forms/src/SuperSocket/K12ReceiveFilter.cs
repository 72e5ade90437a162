/*
 * Splits the incoming byte stream into K12RequestInfo packets with a 14-byte header: a 2-byte
 * UTF-8 command code, a 4-byte body length, a 4-byte total block count and a 4-byte current block
 * number. The header numbers are read with BitConverter, so in the machine's byte order.
 * SuperSocket calls GetBodyLengthFromHeader to learn how many body bytes to wait for, then
 * ResolveRequestInfo to build the request.
 */
using K12SmartLesson.Common.Helpers;
using SuperSocket.Common;
using SuperSocket.Facility.Protocol;
using System;
using System.Linq;
using System.Text;

namespace K12SmartLessonForPad.Forms.SuperSocket
{
    public class K12ReceiveFilter : FixedHeaderReceiveFilter<K12RequestInfo>
    {
        public K12ReceiveFilter(int headerSize)
           : base(headerSize)
        {

        }
        public K12ReceiveFilter()
          : base( 14)
        {

        }
        protected override int GetBodyLengthFromHeader(byte[] header, int offset, int length)
        { 
            // Skipping two bytes passes over the command code. With header bytes 41 42 05 00 00 00
            // on a little-endian machine, the body length is 5.
            return BitConverter.ToInt32(header.Skip(offset + 2)
                .Take(4).ToArray(), 0);
        }

        protected override K12RequestInfo ResolveRequestInfo(ArraySegment<byte> header, byte[] bodyBuffer, int offset, int length)
        {

            var code = Encoding.UTF8.GetString(header.Array, header.Offset, 2);

            Console.WriteLine($"收到命令{code}，时间：{DateTime.Now.Second},毫秒：{DateTime.Now.Millisecond}");

            var totalBlockCount = BitConverter.ToInt32(new byte[] { header.Array[header.Offset + 6], header.Array[header.Offset + 7], header.Array[header.Offset + 8], header.Array[header.Offset + 9] }, 0);
            var currentBlockNo = BitConverter.ToInt32(new byte[] { header.Array[header.Offset + 10], header.Array[header.Offset + 11], header.Array[header.Offset + 12], header.Array[header.Offset + 13] }, 0);
            // The body is copied out of the receive buffer, so the request keeps its own bytes.
            var body = bodyBuffer.CloneRange(offset, length);
            return new K12RequestInfo(code, body)
            {
                TotalBlockCount = totalBlockCount,
                CurrentBlockNo = currentBlockNo,
                ContentLength = GetBodyLengthFromHeader(header.Array, header.Offset, 4)
            };
        }
    }
}
