/*
 * Handles key "52". The UTF-8 body is given to a new ExhibitionLivingCommandHandler.
 * LogTimeCommandFilter records how long each run takes, and exceptions are logged under the
 * command name rather than rethrown.
 */
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using SuperSocket.SocketBase.Command;
using System;
using System.Text;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class ExhibitionLivingCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get { return "52"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                // Each request gets its own handler instance; nothing is kept between calls.
                ExhibitionLivingCommandHandler exhibitionLivingCommandHandler = new ExhibitionLivingCommandHandler();
                exhibitionLivingCommandHandler.Execute(json);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
