/*
 * Handles requests keyed "47" by running a new SharedHistoryInfoCommandHandler with no input,
 * ignoring both the body and the session; LogTimeCommandFilter times each call.
 */
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.Utility;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Command;
using System;
using System.Net.Sockets;
using K12SmartLessonForPad.Forms.Facades;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using System.Windows.Forms;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Window;


namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class SharedHistoryInfoCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get
            {
                return "47";
            }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // The handler is built from Name only, so it holds no reference to the session.
                SharedHistoryInfoCommandHandler share = new SharedHistoryInfoCommandHandler(Name);
                // Null is passed because this request has no payload to decode.
                share.Execute(null);
            }
            catch (Exception ex)
            {
                // Any exception from the handler ends here and is logged.
                LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }
        }
    }
}
