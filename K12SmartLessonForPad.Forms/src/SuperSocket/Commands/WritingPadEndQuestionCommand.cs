/*
 * Handles key "64". The UTF-8 body is passed to a new WritingPadEndQuestionCommandHandler; the
 * session is not used. Exceptions from decoding or handling are caught and logged under the
 * command name.
 */
using System;
using System.Text;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using SuperSocket.SocketBase.Command;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    public class WritingPadEndQuestionCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get { return "64"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                WritingPadEndQuestionCommandHandler writingPadCommandHandler = new WritingPadEndQuestionCommandHandler();
                writingPadCommandHandler.Execute(json);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
