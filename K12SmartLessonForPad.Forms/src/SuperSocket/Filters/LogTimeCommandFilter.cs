/*
 * Times command runs per session. Before a marked command executes, the current time is stored in
 * the session's Items under "StartTime". Afterwards the elapsed time is computed, and an Info
 * message is logged when it exceeds five seconds and Info logging is on.
 */
using System;
using SuperSocket.SocketBase.Metadata;
using SuperSocket.SocketBase;
using SuperSocket.Common;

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
            // Any failure while reading the start time or logging is swallowed, so a timing error
            // never escapes the filter.
            try
            {
                var appSession = commandContext.Session;
                var currentTime = DateTime.Now;
                var startTime = appSession.Items.GetValue<DateTime>("StartTime");
                var executDuration = currentTime.Subtract(startTime);

                // Example: a run of 6.2 seconds gives TotalSeconds 6.2 and logs "took
                // 00:00:06.2000000 seconds". A run of 5.0 seconds or less logs nothing.
                if (executDuration.TotalSeconds > 5 && appSession.Logger.IsInfoEnabled)
                {
                    appSession.Logger.InfoFormat("A command '{0}' took {1} seconds!", commandContext.CurrentCommand.Name, executDuration.ToString());
                }
            }
            catch (Exception)
            {
            }

        }
    }
}
