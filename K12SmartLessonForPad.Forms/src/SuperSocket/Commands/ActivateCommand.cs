/*
 * Handles request key "71". It decodes the whole request body as UTF-8 text and passes it to a new
 * ActivateCommandHandler. Any exception from decoding or handling is caught and logged with the
 * command name, so it never leaves ExecuteCommand.
 */
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using SuperSocket.SocketBase.Command;
using System;
using System.Text;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    public class ActivateCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            // SuperSocket sends a request to this command when the request key equals this name.
            get { return "71"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                ActivateCommandHandler activateCommandHandler = new ActivateCommandHandler();
                activateCommandHandler.Execute(json);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
