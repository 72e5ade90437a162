/*
 * Command for requests that carry LoggedInValidationFilter. It decodes the body as UTF-8 JSON and
 * passes it to a new LockPadScreenCommandHandler, logging any exception without rethrowing.
 */
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using SuperSocket.SocketBase.Command;
using System;
using System.Text;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 锁Pad命令
    /// </summary>
    [LoggedInValidationFilter]
    [LogTimeCommandFilter]
    public class LockPadScreenCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// 名称
        /// </summary>
        public override string Name
        {
            get
            {
                // SuperSocket routes requests whose key equals this string here.
                return "05";
            }
        }
        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                var json = Encoding.UTF8.GetString(requestInfo.Body);
                // Only the name is given to the handler, so it has no session to reply on.
                new LockPadScreenCommandHandler(Name).Execute(json);
            }
            catch (Exception ex)
            {
                // Failures are logged with the command name.
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
