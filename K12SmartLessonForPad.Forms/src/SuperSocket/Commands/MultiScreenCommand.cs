/*
 * Handles key "83". It decodes the request body with UTF-8 and passes the text to a new
 * PadMultiScreenCommandHandler; the session is not used. Exceptions are caught and logged under
 * the command name.
 */
using System;
using System.Text;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using SuperSocket.SocketBase.Command;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// Pad多屏
    /// </summary>
    public class MultiScreenCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get { return "83"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                var json = UTF8Encoding.UTF8.GetString(requestInfo.Body);

                var padMultiScreenCommandHandler = new PadMultiScreenCommandHandler();
                padMultiScreenCommandHandler.Execute(json);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
