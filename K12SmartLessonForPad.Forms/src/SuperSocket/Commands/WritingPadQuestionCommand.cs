/*
 * Handles key "63". It decodes the request body as UTF-8 JSON and gives it to a new
 * WritingPadQuestionCommandHandler. Any exception is caught and logged with the command name, so
 * it does not propagate out of ExecuteCommand.
 */
using System;
using System.Text;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using SuperSocket.SocketBase.Command;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 推送快写题目类
    /// </summary>
    public class WritingPadQuestionCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get { return "63"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                WritingPadQuestionCommandHandler writingPadQuestionCommandHandler = new WritingPadQuestionCommandHandler();
                writingPadQuestionCommandHandler.Execute(json);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
