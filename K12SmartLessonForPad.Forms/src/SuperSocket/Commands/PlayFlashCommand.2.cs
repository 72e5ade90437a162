/*
 * Command that decodes the request body as UTF-8 JSON and runs a new PlayFlashCommandHandler built
 * with the command name. Any exception is logged and not rethrown.
 */
using System;
using System.Text;
using SuperSocket.SocketBase.Command;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.Manager;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// Flash播放命令
    /// </summary>
    [LogTimeCommandFilter]
    public class PlayFlashCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// 名称
        /// </summary>
        public override string Name
        {
            get
            {
                // SuperSocket dispatches requests with this key to this command.
                return "20";
            }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                var json = Encoding.UTF8.GetString(requestInfo.Body);
                // No session is handed to the handler.
                new PlayFlashCommandHandler(Name).Execute(json);
            }
            catch (Exception ex)
            {
                // The exception ends here, logged under the command name.
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
