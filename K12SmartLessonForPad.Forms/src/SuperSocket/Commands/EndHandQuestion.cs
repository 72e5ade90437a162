/*
 * Handles key "43". The body is decoded as UTF-8 and a fresh EndHandQuestionCommandHandler runs on
 * it. Exceptions are logged and not rethrown.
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
    public class EndHandQuestion : CommandBase<K12SocketSession, K12RequestInfo>
    {
        #region ICommand<ESTMUSSession,K8RequestInfo> Members

        public override string Name
        {
            get { return "43"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                // A new handler per request means no handler state carries over from one message
                // to the next.
                var handler = new EndHandQuestionCommandHandler();
                handler.Execute(json);
            }
            catch (Exception exp)
            {
                // Logging here keeps the exception from reaching SuperSocket.
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", exp);
            }
        }

        #endregion
    }
}
