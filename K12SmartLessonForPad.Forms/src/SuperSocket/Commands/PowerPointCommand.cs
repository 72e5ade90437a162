/*
 * Handles key "24". The body is decoded as UTF-8 and given to a fresh PowerPointCommandHandler.
 * Exceptions are logged and not rethrown.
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
    public class PowerPointCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        #region ICommand<ESTMUSSession,K8RequestInfo> Members

        public override string Name
        {
            get { return "24"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // The body is decoded in one piece, with no block assembly.
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                var handler = new PowerPointCommandHandler();
                handler.Execute(json);
            }
            catch (Exception exp)
            {
                // The exception is caught and logged with the command name.
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", exp);
            }
        }

        #endregion
    }
}
