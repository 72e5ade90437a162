/*
 * Handles key "58". The body is decoded as UTF-8 and passed to a new USBFileControlCommandHandler,
 * without a lock or kept state. Exceptions are logged.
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
    public class USBFileControlCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        #region ICommand<ESTMUSSession,K8RequestInfo> Members

        public override string Name
        {
            get { return "58"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // The body is treated as one complete message, with no block assembly.
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                var handler = new USBFileControlCommandHandler();
                handler.Execute(json);
            }
            catch (Exception exp)
            {
                // Catching here keeps the exception from propagating out of ExecuteCommand.
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", exp);
            }
        }

        #endregion
    }
}
