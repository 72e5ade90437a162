/*
 * Handles key "47" without reading the request body. It creates a SharedHistoryInfoCommandHandler
 * and calls Execute with null. Runs are timed by LogTimeCommandFilter, and exceptions are logged
 * under the command name.
 */
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Protocol;
using System;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class SharedHistoryInfoCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get { return "47"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                SharedHistoryInfoCommandHandler sharedInfoCommandHandler = new SharedHistoryInfoCommandHandler();
                // The body is never decoded; null is passed in place of JSON.
                sharedInfoCommandHandler.Execute(null);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
