/*
 * Blocks commands before they run: a session that is not a K12SocketSession is cancelled silently,
 * and a logged-out session is cancelled and gets a "Not Login" text reply.
 */
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Metadata;

namespace K12SmartLessonForPad.Forms.SuperSocket.Filters
{
    public class LoggedInValidationFilter : CommandFilterAttribute
    {
        public override void OnCommandExecuting(CommandExecutingContext commandContext)
        {
            var session = commandContext.Session as K12SocketSession;

            if (session == null)
            {
                commandContext.Cancel = true;
                return;
            }

            if (!session.IsLoggedIn)
            {
                commandContext.Cancel = true;
                session.Send("Not Login");
            }
        }
        /// <summary>
        /// Nothing needs doing after a command has run.
        /// </summary>
        public override void OnCommandExecuted(CommandExecutingContext commandContext)
        {
        }
    }
}
