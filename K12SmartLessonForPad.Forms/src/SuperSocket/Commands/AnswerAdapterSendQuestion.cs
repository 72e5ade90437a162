/*
 * Receives request key "61", decodes the body as UTF-8 JSON and hands it to a new
 * AnswerAdapterSendQuestionCommandHandler. The LogTimeCommandFilter attribute times each run. Any
 * exception is logged under "Command:61.Exception" instead of propagating to the socket server.
 */
using System;
using System.Text;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using SuperSocket.SocketBase.Command;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 教师推送二期答题器题目 61
    /// </summary>
    [LogTimeCommandFilter]
    public class AnswerAdapterSendQuestion : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get { return "61"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                Console.WriteLine("~~~~接受到答题器命令");
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                AnswerAdapterSendQuestionCommandHandler commandHandler = new AnswerAdapterSendQuestionCommandHandler();
                // A new handler is created for each request, so no handler state carries over
                // between messages.
                commandHandler.Execute(json);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
