// Stand-in for SuperSocket 1.6 (SuperSocket.SocketBase), which is not served: what a command
// filter sees of the command being run.
using SuperSocket.SocketBase.Command;

namespace SuperSocket.SocketBase
{
    public class CommandExecutingContext
    {
        public IAppSession Session { get; internal set; }
        public ICommand CurrentCommand { get; internal set; }
        public bool Cancel { get; set; }
    }
}
