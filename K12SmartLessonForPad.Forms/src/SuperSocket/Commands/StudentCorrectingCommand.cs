/*
 * Handles key "48". The UTF-8 body is passed to a new StudentCorrectingCommandHandler that is
 * built with the calling session. Exceptions are logged under the command name instead of
 * propagating.
 */
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using SuperSocket.SocketBase.Command;
using System;
using System.Text;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 学生订正 48
    /// </summary>
    public class StudentCorrectingCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get { return "48"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                // The handler receives the session as well as the JSON, unlike the handlers that
                // take only the text.
                StudentCorrectingCommandHandler studentCorrectingCommandHandler = new StudentCorrectingCommandHandler(session);
                studentCorrectingCommandHandler.Execute(json);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
