/*
 * Handles key "10". The body is decoded as UTF-8 and passed to a new ShareFileCommandHandler. Any
 * exception is logged and not rethrown.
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
    public class ShareFileCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// SuperSocket routes requests whose key equals "10" to this command.
        /// </summary>
        public override string Name
        {
            get { return "10"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // The whole body is one message, with no block assembly.
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                var handler = new ShareFileCommandHandler();
                handler.Execute(json);
            }
            catch (System.Exception exp)
            {
                // The log entry names the command.
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", exp);
            }
        }
    }
}
