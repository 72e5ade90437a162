/*
 * Handles key "05". The body is decoded as UTF-8 and LockPadScreenCommandHandler runs on it.
 * Besides LogTimeCommandFilter it carries LoggedInValidationFilter, and SuperSocket runs both
 * filter attributes around ExecuteCommand.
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
    /// 锁屏
    /// </summary>
    [LoggedInValidationFilter]
    [LogTimeCommandFilter]
    public class LockPadScreenCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        #region ICommand<ESTMUSSession,K8RequestInfo> Members

        public override string Name
        {
            get { return "05"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // The handler gets the decoded text but not the session.
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                var handler = new LockPadScreenCommandHandler();
                handler.Execute(json);
            }
            catch (Exception exp)
            {
                // The exception is logged with the command name and not rethrown.
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", exp);
            }
        }

        #endregion
    }
}
