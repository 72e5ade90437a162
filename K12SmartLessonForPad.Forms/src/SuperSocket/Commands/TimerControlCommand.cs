/*
 * Handles the timer control command, whose key comes from K12CommandName.TIMER_CONTROL rather than
 * a literal. The body is decoded as UTF-8 JSON and given to a new TimerControlCommandHandler. Runs
 * are timed by LogTimeCommandFilter, and failures are logged.
 */
using System;
using System.Text;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.Utility;
using SuperSocket.SocketBase.Command;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    ///  智慧计时器控制命令
    /// </summary>
    [LogTimeCommandFilter]
    public class TimerControlCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            // Changing this constant changes which request key reaches this command.
            get { return K12CommandName.TIMER_CONTROL; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                TimerControlCommandHandler timerControlCommandHandler = new TimerControlCommandHandler();
                timerControlCommandHandler.Execute(json);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }


    }
}
