/*
 * Handles key "aa". The body is decoded as UTF-8 and handed to a new
 * MutilScreenAidApplicationCommandHandler; the session is not used. Any exception is logged with
 * the command name and not rethrown.
 */
using System;
using System.Text;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using SuperSocket.SocketBase.Command;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    public class MutilScreenAidApplicationCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get { return "aa"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                var json = UTF8Encoding.UTF8.GetString(requestInfo.Body);

                var mutilScreenAidApplicationCommandHandler = new MutilScreenAidApplicationCommandHandler();
                mutilScreenAidApplicationCommandHandler.Execute(json);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
