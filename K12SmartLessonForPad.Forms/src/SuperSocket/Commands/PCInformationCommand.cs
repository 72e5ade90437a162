/*
 * Handles key "07" by running PCInformationCommandHandler with the session. It carries
 * LoggedInValidationFilter in addition to LogTimeCommandFilter, and any exception is logged.
 */
using System;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using SuperSocket.SocketBase.Command;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 平板电脑请求老师机信息
    /// </summary>
    [LoggedInValidationFilter]
    [LogTimeCommandFilter]
    public class PCInformationCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        #region ICommand<ESTMUSSession,K8RequestInfo> Members

        public override string Name
        {
            get { return "07"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // The handler is built with the session of the request.
                var handler = new PCInformationCommandHandler(session);
                // The request body is never read. The handler gets null as its input, so any
                // payload sent with key "07" is ignored.
                handler.Execute(null);
            }
            catch (Exception exp)
            {
                LoggerManager.LogInstance.Error("Command:" + Name+".Exception", exp);
            }
        }

        #endregion
    }
}
