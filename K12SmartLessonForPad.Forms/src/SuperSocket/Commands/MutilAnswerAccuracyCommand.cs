/*
 * Handles key "45". The body is decoded as UTF-8 and handed to a new
 * MutilAnswerAccuracyCommandHandler, with no lock and no kept state. Exceptions are logged.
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
    public class MutilAnswerAccuracyCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        #region ICommand<ESTMUSSession,K8RequestInfo> Members

        public override string Name
        {
            get { return "45"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // The body is taken as a single complete message, with no block assembly.
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                var handler = new MutilAnswerAccuracyCommandHandler();
                handler.Execute(json);
            }
            catch (Exception exp)
            {
                // Logging here stops the exception from propagating out of the command.
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", exp);
            }
        }

        #endregion
    }
}
