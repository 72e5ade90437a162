// Stand-in for SuperSocket 1.6 (SuperSocket.SocketBase), which is not served: a request is the
// command key it is dispatched by and its body bytes.
namespace SuperSocket.SocketBase.Protocol
{
    public class BinaryRequestInfo
    {
        public BinaryRequestInfo(string key, byte[] body)
        {
            Key = key;
            Body = body;
        }

        public string Key { get; private set; }
        public byte[] Body { get; private set; }
    }
}
