// Stand-in for SuperSocket 1.6 (SuperSocket.SocketBase), which is not served: a receive filter
// turns a connection's bytes into requests; the factory gives each connection its own filter.
namespace SuperSocket.SocketBase.Protocol
{
    public interface IReceiveFilter<TRequestInfo>
        where TRequestInfo : BinaryRequestInfo
    {
        /// <summary>
        /// Takes bytes from readBuffer[offset..offset+length). Returns the request they complete,
        /// or null when more bytes are needed; rest is the count of bytes left unread at the end.
        /// </summary>
        TRequestInfo Filter(byte[] readBuffer, int offset, int length, out int rest);
    }

    public interface IReceiveFilterFactory<TRequestInfo>
        where TRequestInfo : BinaryRequestInfo
    {
        IReceiveFilter<TRequestInfo> CreateFilter();
    }

    public class DefaultReceiveFilterFactory<TReceiveFilter, TRequestInfo> : IReceiveFilterFactory<TRequestInfo>
        where TReceiveFilter : IReceiveFilter<TRequestInfo>, new()
        where TRequestInfo : BinaryRequestInfo
    {
        public IReceiveFilter<TRequestInfo> CreateFilter()
        {
            return new TReceiveFilter();
        }
    }
}
