/*
 * Handles key "46". It decodes the request body as UTF-8 JSON and gives it to a new
 * SharedInfoCommandHandler. Runs are timed by LogTimeCommandFilter, and any exception is caught
 * and logged with the command name so it does not reach the socket server.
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
    /// 收到学生发来广播命令
    /// </summary>
    [LogTimeCommandFilter]
    public class SharedInfo : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get { return "46"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                SharedInfoCommandHandler sharedInfoCommandHandler = new SharedInfoCommandHandler();
                sharedInfoCommandHandler.Execute(json);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
