/*
 * Splits the incoming byte stream into requests with a fixed 14-byte header: a 2-byte UTF-8 key,
 * then three 32-bit integers for body length, total block count and current block number. The base
 * class reads the header, asks GetBodyLengthFromHeader how many body bytes follow, then hands
 * header and body to ResolveRequestInfo to build a K12RequestInfo.
 */
using SuperSocket.Facility.Protocol;
using System.Linq;
using System;
using System.Text;

namespace K12SmartLessonForPad.Forms.SuperSocket
{
    public class K12ReceiveFilter : FixedHeaderReceiveFilter<K12RequestInfo>
    {

        /// <summary>
        /// Any other header size must still cover the 14 header bytes that ResolveRequestInfo reads
        /// by position.
        /// </summary>
        public K12ReceiveFilter( int headerSize)
            : base(headerSize)
        {
        }
        public K12ReceiveFilter()
            : base(14)
        {

        }

        protected override int GetBodyLengthFromHeader(byte[] header, int offset, int length)
        {
            // Reads bytes 2 to 5 in the machine's byte order; on little-endian hardware the bytes
            // 0A 00 00 00 give a body of 10 bytes.
            var bodyLength = BitConverter.ToInt32(header.Skip(offset + 2).Take(4).ToArray(), 0);
            if (bodyLength < 0)
                throw new InvalidOperationException("Invalid body length in request header: " + bodyLength);
            return bodyLength;
        }
        /// <summary>
        /// 根据Header交流协议内容
        /// </summary>
        /// <param name="header">头部</param>
        /// <param name="bodyBuffer">内容</param>
        /// <param name="offset">起始位置</param>
        /// <param name="length">长度</param>
        /// <returns></returns>
        protected override K12RequestInfo ResolveRequestInfo(ArraySegment<byte> header, byte[] bodyBuffer, int offset, int length)
        {
            var key = Encoding.UTF8.GetString(header.Array, header.Offset, 2);
            Console.WriteLine(string.Format("收到命令{0}，时间：{1},毫秒：{2}", key, DateTime.Now.Second, DateTime.Now.Millisecond));
            // Bytes 6 to 9 give the block count and bytes 10 to 13 the block number, for a content
            // sent as several requests.
            int TotalBlockCount = BitConverter.ToInt32(new Byte[] { header.Array[header.Offset + 6], header.Array[header.Offset + 7], header.Array[header.Offset + 8], header.Array[header.Offset + 9] }, 0);
            int CurrentBlockNo = BitConverter.ToInt32(new Byte[] { header.Array[header.Offset + 10], header.Array[header.Offset + 11], header.Array[header.Offset + 12], header.Array[header.Offset + 13] }, 0);
            var data = global::SuperSocket.Common.BinaryUtil.CloneRange(bodyBuffer, offset, length);
            // The length field is read again so that the request carries it as ContentLength.
            var bodytLength = GetBodyLengthFromHeader(header.Array, header.Offset, 4);
            var req = new K12RequestInfo(key, data)
            {
                TotalBlockCount = TotalBlockCount,
                CurrentBlockNo = CurrentBlockNo,
                ContentLength = bodytLength
            };
            return req;
        }

    }
}
