/*
 * Handles key "06". The body is decoded as UTF-8 and StudentLoginStatusCommandHandler runs with
 * the session. It carries LoggedInValidationFilter in addition to LogTimeCommandFilter, and
 * exceptions are logged.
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
    [LoggedInValidationFilter]
    [LogTimeCommandFilter]
    public class StudentLoginStatus : CommandBase<K12SocketSession, K12RequestInfo>
    {
        #region ICommand<ESTMUSSession,K8RequestInfo> Members

        /// <summary>
        /// SuperSocket routes requests with key "06" to this command.
        /// </summary>
        public override string Name
        {
            get { return "06"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                // The handler is given the session the request arrived on along with the text.
                var handler = new StudentLoginStatusCommandHandler(session);
                handler.Execute(json);
            }
            catch (System.Exception exp)
            {
                // The exception is logged with the command name and stops here.
                LoggerManager.LogInstance.Error("Command:" + Name+".Exception", exp);
            }
        }

        #endregion
    }
}
