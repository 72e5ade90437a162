// Stand-in for SuperSocket 1.6 (SuperSocket.SocketBase), which is not served: one server entry of
// the superSocket config section.
namespace SuperSocket.SocketBase.Config
{
    public class ServerConfig
    {
        public string Name { get; set; }
        /// <summary>Assembly-qualified name of the AppServer subclass.</summary>
        public string ServerType { get; set; }
        public int Port { get; set; }
    }
}
