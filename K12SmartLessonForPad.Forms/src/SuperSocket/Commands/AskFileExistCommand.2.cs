/*
 * Answers requests keyed "09" by decoding the UTF-8 body and passing it to a new
 * AskFileExistCommandHandler together with the session; LogTimeCommandFilter times each run.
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
using System.Windows.Forms;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Window;


namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class AskFileExistCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get
            {
                return "09";
            }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                var str = Encoding.UTF8.GetString(requestInfo.Body);
                // The session is passed along, so the handler has the connection the question came
                // from.
                AskFileExistCommandHandler fileExist = new AskFileExistCommandHandler(session,Name);
                fileExist.Execute(str);
            }
            catch (Exception ex)
            {
                // The catch only logs and sends nothing back to the sender.
                LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }
        }
    }
}
