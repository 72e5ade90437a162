/*
 * Handles key "01". Under a lock held by this command object, the body is decoded as UTF-8 and
 * LoginCommandHandler runs with the session. Exceptions are logged.
 */
using System;
using System.Text;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using SuperSocket.SocketBase.Command;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 客户端登陆命令
    /// </summary>
    [LogTimeCommandFilter]
    public class LoginCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        #region ICommand<ESTMUSSession,K8RequestInfo> Members

        /// <summary>
        /// Requests whose key is "01" are routed here by SuperSocket.
        /// </summary>
        public override string Name
        {
            get { return "01"; }
        }

        /// <summary>
        /// The lock object is private to the instance and readonly, so every call on this command
        /// locks the same object.
        /// </summary>
        private readonly object _syncObject = new object();

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // Only one login on this command instance is decoded and handled at a time, and
                // the others wait.
                lock (_syncObject)
                {
                    string json = Encoding.UTF8.GetString(requestInfo.Body);
                    // The handler receives the requesting session along with the JSON text.
                    var handler = new LoginCommandHandler(session);
                    handler.Execute(json);
                }
            }
            catch (System.Exception exp)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", exp);
            }
        }

        #endregion
    }
}
