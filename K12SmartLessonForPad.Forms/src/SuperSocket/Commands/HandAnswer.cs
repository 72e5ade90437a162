/*
 * Handles key "41". The body is decoded as UTF-8 and HandAnswerCommandHandler runs with the
 * request's session. Errors are written to the log and swallowed.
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
    /// 举手问答
    /// </summary>
    [LogTimeCommandFilter]
    public class HandAnswer : CommandBase<K12SocketSession, K12RequestInfo>
    {
        #region ICommand<ESTMUSSession,K8RequestInfo> Members

        /// <summary>
        /// This two-digit text key must match the request's key for SuperSocket to route the
        /// request here.
        /// </summary>
        public override string Name
        {
            get { return "41"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                // This handler is built with the session of the incoming request, which the
                // argument-less handlers do not get.
                var handler = new HandAnswerCommandHandler(session);
                handler.Execute(json);
            }
            catch (System.Exception exp)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", exp);
            }
        }

        #endregion
    }
}
