/*
 * Handles key "62" by decoding the body as UTF-8 and passing the text to a new
 * AnswerAdpterQuestionDisplayCommandHandler. The session is not used. Failures are logged with the
 * command name and swallowed.
 */
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using SuperSocket.SocketBase.Command;
using System;
using System.Text;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    public class AnswerAdpterQuestionDisplayCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get { return "62"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // Only this one request's body is decoded; blocks are not joined as in the
                // multi-block commands.
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                AnswerAdpterQuestionDisplayCommandHandler commandHandler = new AnswerAdpterQuestionDisplayCommandHandler();
                commandHandler.Execute(json);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
