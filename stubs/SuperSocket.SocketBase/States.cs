// Stand-in for SuperSocket 1.6 (SuperSocket.SocketBase), which is not served: only the members
// this tree uses, plus the values the stand-in itself reports.
namespace SuperSocket.SocketBase
{
    public enum ServerState
    {
        NotStarted,
        Starting,
        Running
    }

    public enum StartResult
    {
        Success,
        PartialSuccess,
        Failed
    }

    public enum CloseReason
    {
        Unknown,
        ServerClosing,
        ClientClosing,
        SocketError,
        ProtocolError,
        TimeOut
    }
}
