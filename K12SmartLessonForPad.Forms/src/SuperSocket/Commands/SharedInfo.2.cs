/*
 * Handles requests keyed "46" by passing the UTF-8 body and the session to a new
 * SharedInfoCommandHandler. LogTimeCommandFilter times the call, and failures are logged.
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
    public class SharedInfo : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get
            {
                return "46";
            }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // An empty body gives an empty string rather than an error.
                var str = Encoding.UTF8.GetString(requestInfo.Body);
                // The session is passed so the handler can work with the sender's connection.
                SharedInfoCommandHandler share = new SharedInfoCommandHandler(session,Name);
                share.Execute(str);
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so the filter's end step still runs.
                LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }
        }
    }
}
