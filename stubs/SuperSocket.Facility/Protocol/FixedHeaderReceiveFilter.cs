// Stand-in for SuperSocket 1.6 (SuperSocket.Facility), which is not served: frames a stream as a
// header of fixed size followed by a body whose length the subclass reads from the header.
using System;
using SuperSocket.SocketBase.Protocol;

namespace SuperSocket.Facility.Protocol
{
    public abstract class FixedHeaderReceiveFilter<TRequestInfo> : IReceiveFilter<TRequestInfo>
        where TRequestInfo : BinaryRequestInfo
    {
        private readonly int _headerSize;
        private byte[] _header;
        private int _headerFilled;
        private byte[] _body;
        private int _bodyFilled;

        protected FixedHeaderReceiveFilter(int headerSize)
        {
            _headerSize = headerSize;
            _header = new byte[headerSize];
        }

        /// <summary>
        /// The body length given by the header, which is header[offset..offset+length).
        /// </summary>
        protected abstract int GetBodyLengthFromHeader(byte[] header, int offset, int length);

        /// <summary>
        /// Builds the request from a whole header and body; the header segment starts at offset 0
        /// of its own array, and both arrays are new for every request.
        /// </summary>
        protected abstract TRequestInfo ResolveRequestInfo(ArraySegment<byte> header, byte[] bodyBuffer, int offset, int length);

        public TRequestInfo Filter(byte[] readBuffer, int offset, int length, out int rest)
        {
            int end = offset + length;
            if (_headerFilled < _headerSize)
            {
                int count = Math.Min(_headerSize - _headerFilled, end - offset);
                Buffer.BlockCopy(readBuffer, offset, _header, _headerFilled, count);
                _headerFilled += count;
                offset += count;
                if (_headerFilled < _headerSize)
                {
                    rest = 0;
                    return null;
                }
                _body = new byte[GetBodyLengthFromHeader(_header, 0, _headerSize)];
                _bodyFilled = 0;
            }

            int bodyCount = Math.Min(_body.Length - _bodyFilled, end - offset);
            Buffer.BlockCopy(readBuffer, offset, _body, _bodyFilled, bodyCount);
            _bodyFilled += bodyCount;
            offset += bodyCount;
            rest = end - offset;
            if (_bodyFilled < _body.Length)
                return null;

            var request = ResolveRequestInfo(new ArraySegment<byte>(_header, 0, _headerSize), _body, 0, _body.Length);
            _header = new byte[_headerSize];
            _headerFilled = 0;
            _body = null;
            return request;
        }
    }
}
