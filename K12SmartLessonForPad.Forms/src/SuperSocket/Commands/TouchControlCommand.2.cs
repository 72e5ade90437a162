/*
 * Command that decodes the request body as UTF-8 JSON and passes it to a new
 * TouchControlCommandHandler built with the command name. Any exception is logged and not
 * rethrown.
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
    /// 触摸锁定命令
    /// </summary>
    [LogTimeCommandFilter]
    public class TouchControlCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// 名称
        /// </summary>
        public override string Name
        {
            get
            {
                // SuperSocket picks this command for requests whose key equals this value.
                return "50";
            }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                var json = Encoding.UTF8.GetString(requestInfo.Body);
                // No session reaches the handler.
                new TouchControlCommandHandler(Name).Execute(json);
            }
            catch (Exception ex)
            {
                // The failure is logged and the call returns normally.
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
