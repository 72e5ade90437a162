/*
 * Handles requests keyed "62" by decoding the body as UTF-8 and handing it to a new
 * AnswerAdpterQuestionDisplayCommandHandler; failures are logged and dropped. This class has no
 * LogTimeCommandFilter attribute, so its run time is not checked.
 */
using K12AdapterLibrary.Forms;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.Utility;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Command;
using System;
using System.IO.Compression;
using System.Text;
using K12SmartLessonForPad.Forms.Facades;
using System.Timers;
using K12SmartLessonForPad.Forms.States;
using K12SmartLessonForPad.Data.Dto.Models;
using System.Windows.Forms;
using System.Security.Policy;
using K12SmartLessonForPad.Forms.Manager;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    public class AnswerAdpterQuestionDisplayCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get
            {
                return "62";
            }
        }

        /// <summary>
        /// The whole body arrives in one request here, with no block reassembly as in the
        /// multi-block image commands.
        /// </summary>
        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                var str = Encoding.UTF8.GetString(requestInfo.Body);
                AnswerAdpterQuestionDisplayCommandHandler display = new AnswerAdpterQuestionDisplayCommandHandler(Name);
                display.Execute(str);
            }
            catch (Exception ex)
            {
                // A null Body makes GetString throw, which ends up here before the handler is ever
                // created.
                LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }
        }
    }
}
