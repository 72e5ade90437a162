/*
 * Handles requests keyed "61" by passing the UTF-8 body text to a new
 * AnswerAdapterSendQuestionCommandHandler, while the LogTimeCommandFilter attribute times each run
 * so that slow ones get logged.
 */
using K12AdapterLibrary.Forms;
using K12AdapterLibrary.Utility;
using K12SmartLessonForPad.Forms.Facades;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Service.FileDownloadService;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Command;
using System;
using System.Net.Sockets;
using System.Text;
using K12SmartLessonForPad.Forms.Utility;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class AnswerAdapterSendQuestion : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get
            {
                return "61";
            }
        }

        /// <summary>
        /// A new handler is built from Name for every request, so no handler instance is reused
        /// between requests.
        /// </summary>
        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                var str = Encoding.UTF8.GetString(requestInfo.Body);

                AnswerAdapterSendQuestionCommandHandler sendQuestionCommandHandle = new AnswerAdapterSendQuestionCommandHandler(Name);
                sendQuestionCommandHandle.Execute(str);
            }
            catch (Exception ex)
            {
                // The catch logs under "Command:61.Exception" and sends nothing back; since
                // ExecuteCommand then returns normally, the filter's finishing step still runs.
                LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }
        }
    }
}
