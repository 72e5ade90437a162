/*
 * Handles key "20". The body is decoded as UTF-8 and passed to a fresh PlayFlashCommandHandler.
 * Exceptions are logged rather than thrown.
 */
using System;
using System.Text;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using SuperSocket.SocketBase.Command;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class PlayFlashCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        #region ICommand<ESTMUSSession,K8RequestInfo> Members

        public override string Name
        {
            get { return "20"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // The whole body is treated as one complete message.
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                var handler = new PlayFlashCommandHandler();
                handler.Execute(json);
            }
            catch (Exception exp)
            {
                // The log entry carries the command name, and the exception stops here.
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", exp);
            }
        }

        #endregion
    }
}
