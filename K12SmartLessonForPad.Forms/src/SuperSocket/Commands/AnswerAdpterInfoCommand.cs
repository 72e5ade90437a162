/*
 * Handles key "60". The UTF-8 body goes to an AnswerAdpterInfoCommandHandler that is built with
 * the calling session, so the handler has that connection as well as the JSON. Execution is timed
 * by LogTimeCommandFilter, and exceptions are logged, not rethrown.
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
    /// Marks the command for the timing filter, which logs runs that take longer than five seconds.
    /// </summary>
    [LogTimeCommandFilter]
    public class AnswerAdpterInfoCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get { return "60"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                AnswerAdpterInfoCommandHandler commandHandler = new AnswerAdpterInfoCommandHandler(session);
                commandHandler.Execute(json);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
