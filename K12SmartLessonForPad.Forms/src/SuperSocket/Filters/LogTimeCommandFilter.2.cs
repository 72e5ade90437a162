/*
 * Times each command it decorates: it stores the start time in the session's Items before the
 * command runs, and afterwards logs the elapsed time if it exceeds five seconds.
 */
using SuperSocket.Common;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Metadata;
using System;

namespace K12SmartLessonForPad.Forms.SuperSocket.Filters
{
    public class LogTimeCommandFilter : CommandFilterAttribute
    {
        public override void OnCommandExecuting(CommandExecutingContext commandContext)
        {
            commandContext.Session.Items["StartTime"] = DateTime.Now;
        }

        public override void OnCommandExecuted(CommandExecutingContext commandContext)
        {
            var session = commandContext.Session;

            var startTime = session.Items.GetValue<DateTime>("StartTime");
            
            var usedTime = DateTime.Now.Subtract(startTime);

            // The run must take strictly more than 5 seconds: a 7-second run is logged, a run of
            // exactly 5 seconds is not, and nothing is written when info logging is off.
            if (usedTime.TotalSeconds > 5 && session.Logger.IsInfoEnabled)
                session.Logger.InfoFormat("A command '{0}' took {1} seconds!", commandContext.CurrentCommand.Name, usedTime.ToString());
        }
    }
}
