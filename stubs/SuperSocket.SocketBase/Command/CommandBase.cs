// Stand-in for SuperSocket 1.6 (SuperSocket.SocketBase), which is not served: a command handles
// the requests whose key equals its Name.
using SuperSocket.SocketBase.Protocol;

namespace SuperSocket.SocketBase.Command
{
    public interface ICommand
    {
        string Name { get; }
    }

    public abstract class CommandBase<TAppSession, TRequestInfo> : ICommand
        where TAppSession : AppSession<TAppSession, TRequestInfo>, new()
        where TRequestInfo : BinaryRequestInfo
    {
        public abstract string Name { get; }

        public abstract void ExecuteCommand(TAppSession session, TRequestInfo requestInfo);
    }
}
