/*
 * Handles requests keyed "60" by decoding the body as UTF-8 and passing it, along with the calling
 * session, to a new AnswerAdpterInfoCommandHandler; LogTimeCommandFilter times each run.
 */
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.Utility;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Command;
using System;
using System.Net.Sockets;
using System.Text;
using K12SmartLessonForPad.Forms.Facades;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Facades.TotalControlPlugin;
using K12SmartLessonForPad.Forms.Window;


namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class AnswerAdpterInfoCommand: CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get
            {
                return "60";
            }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                var str = Encoding.UTF8.GetString(requestInfo.Body);
                // Unlike handlers built from Name alone, this one also gets the session, so it can
                // act on the connection the request came in on.
                AnswerAdpterInfoCommandHandler share = new AnswerAdpterInfoCommandHandler(session, Name);
                share.Execute(str);
            }
            catch (Exception ex)
            {
                // Errors are logged with this command's Name and are not rethrown.
                LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }
        }
    }
}
