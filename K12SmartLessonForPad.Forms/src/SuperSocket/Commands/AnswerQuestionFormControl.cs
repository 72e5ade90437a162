/*
 * Handles request key "42". The body is decoded as UTF-8 and handed to a fresh
 * AnswerQuestionFormControlCommandHandler. Any exception is logged and not thrown, and no state is
 * kept between calls.
 */
using System;
using System.Text;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using SuperSocket.SocketBase.Command;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 标签问答
    /// </summary>
    [LogTimeCommandFilter]
    public class AnswerQuestionFormControl : CommandBase<K12SocketSession, K12RequestInfo>
    {
        #region ICommand<ESTMUSSession,K8RequestInfo> Members

        /// <summary>
        /// SuperSocket routes a request to this command when the request's key equals this name.
        /// </summary>
        public override string Name
        {
            get { return "42"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                var handler = new AnswerQuestionFormControlCommandHandler();
                handler.Execute(json);
            }
            catch (System.Exception exp)
            {
                // The log entry carries the command name, for example "Command:42.Exception".
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", exp);
            }
        }

        #endregion
    }
}
