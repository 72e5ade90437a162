/*
 * Command that decodes each request body as UTF-8 JSON and hands it to a new
 * AnswerQuestionFormControlCommandHandler. Any exception is logged with the command name and not
 * rethrown.
 */
using SuperSocket.SocketBase.Command;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using System;
using System.Text;
using K12SmartLessonForPad.Forms.Manager;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 响应电脑端抢答命令
    /// </summary>
    [LogTimeCommandFilter]
    public class AnswerQuestionFormControl : CommandBase<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// 名称
        /// </summary>
        public override string Name
        {
            get
            {
                // SuperSocket routes a request to this command when the request key equals this
                // name.
                return "42";
            }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                var json = Encoding.UTF8.GetString(requestInfo.Body);
                // No session is passed, so this handler gets no connection to reply on.
                new AnswerQuestionFormControlCommandHandler(Name).Execute(json);
            }
            catch (Exception ex)
            {
                // Swallowing the exception keeps one bad message from reaching SuperSocket.
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
