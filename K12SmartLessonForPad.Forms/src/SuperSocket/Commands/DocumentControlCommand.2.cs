/*
 * Handles requests keyed "26" by decoding the body as UTF-8 and giving it to a new
 * DocumentControlCommandHandler; any exception is logged and swallowed. This command carries no
 * filter attribute, so its run time is not logged.
 */
using System.Text;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Logging;
using SuperSocket.SocketBase.Metadata;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.Facades;
using K12SmartLessonForPad.Forms.States;
using K12SmartLessonForPad.Forms.Facades.TotalControlPlugin;
using K12SmartLessonForPad.Forms.Service.FileDownloadService;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Forms.Manager;
using System;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    public class DocumentControlCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
       
        public override string Name
        {
            get
            {
                return "26";
            }
        }

        /// <summary>
        /// The full payload must fit in one request, because this command does not read
        /// CurrentBlockNo or TotalBlockCount.
        /// </summary>
        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                var str = Encoding.UTF8.GetString(requestInfo.Body);
                DocumentControlCommandHandler documentControl = new DocumentControlCommandHandler(Name);
                documentControl.Execute(str);
            }
            catch (Exception ex)
            {
                // The error is logged as "Command:26.Exception" with the exception attached.
                LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }
        }
    }
}
