/*
 * Command that decodes the request body as UTF-8 JSON and passes it to a new
 * PlayMediaCommandHandler. Exceptions are logged with the command name and not rethrown.
 */
using System;
using System.Text;
using SuperSocket.SocketBase.Command;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 播放媒体命令
    /// </summary>
    [LogTimeCommandFilter]
    public class PlayMediaCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// 名称
        /// </summary>
        public override string Name
        {
            get
            {
                // Key SuperSocket compares with the request key.
                return "21";
            }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                var json = Encoding.UTF8.GetString(requestInfo.Body);
                // A new handler per request, given only the command name.
                new PlayMediaCommandHandler(Name).Execute(json);
            }
            catch (Exception ex)
            {
                // Errors are logged and go no further.
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
