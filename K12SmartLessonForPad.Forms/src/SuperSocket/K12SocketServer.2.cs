/*
 * Socket server pairing K12SocketSession with K12RequestInfo, whose default factory builds
 * K12ReceiveFilter through its 14-byte parameterless constructor; command execution and stopping
 * fall through to the base server.
 */
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Config;
using SuperSocket.SocketBase.Protocol;

namespace K12SmartLessonForPad.Forms.SuperSocket
{
    public class K12SocketServer : AppServer<K12SocketSession, K12RequestInfo>
    {
        public K12SocketServer()
           : base(new DefaultReceiveFilterFactory<K12ReceiveFilter, K12RequestInfo>())        
        {
        }

        protected override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            base.ExecuteCommand(session, requestInfo);
        }

        public override void Stop()
        {
            base.Stop();
        }

      
    }
}
