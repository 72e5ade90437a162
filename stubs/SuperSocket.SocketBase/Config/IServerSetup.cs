// Stand-in for SuperSocket 1.6 (SuperSocket.SocketBase), which is not served: how the bootstrap
// hands a server its configuration.
namespace SuperSocket.SocketBase.Config
{
    internal interface IServerSetup
    {
        void Setup(ServerConfig config);
    }
}
