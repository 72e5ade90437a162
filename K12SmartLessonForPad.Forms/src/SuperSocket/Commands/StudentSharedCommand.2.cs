/*
 * Handles requests keyed "44" by decoding the body as UTF-8 and handing it, with the calling
 * session, to a new StudentSharedCommandHandler; LogTimeCommandFilter times each call.
 */
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.Utility;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Command;
using System;
using System.Text;
using System.Windows.Forms;
using K12SmartLessonForPad.Forms.Window.BoardAnnotation;
using K12SmartLessonForPad.Forms.States;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.Facades;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using SuperSocket.SocketBase.Metadata;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Window;


namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class StudentSharedCommand: CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get
            {
                return "44";
            }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // Invalid UTF-8 bytes are replaced rather than raising an error.
                var str = Encoding.UTF8.GetString(requestInfo.Body);
                // The session goes along so the handler can act on the connection that sent the
                // share.
                StudentSharedCommandHandler share = new StudentSharedCommandHandler(session,Name);
                share.Execute(str);
            }
            catch (Exception ex)
            {
                // Errors are logged with the command Name, and nothing is rethrown.
                LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }
        }
    }
}
