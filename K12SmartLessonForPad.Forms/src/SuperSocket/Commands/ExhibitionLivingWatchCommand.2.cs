/*
 * Handles requests keyed "54" by passing the UTF-8 body and the calling session to a new
 * ExhibitionLivingWatchCommandHandler. LogTimeCommandFilter times each run, and failures are
 * logged.
 */
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.Utility;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Command;
using System;
using System.Text;
using K12SmartLessonForPad.Forms.Window;
using K12SmartLessonForPad.Forms.Manager;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class ExhibitionLivingWatchCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get
            {
                return "54";
            }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                var str = Encoding.UTF8.GetString(requestInfo.Body);
                // Passing the session lets the handler work with the connection that sent this
                // request.
                ExhibitionLivingWatchCommandHandler livingWatch = new ExhibitionLivingWatchCommandHandler(session,Name);
                livingWatch.Execute(str);
            }
            catch (Exception ex)
            {
                // Failures are only logged, and ExecuteCommand still returns normally.
                LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }
        }
    }
}
