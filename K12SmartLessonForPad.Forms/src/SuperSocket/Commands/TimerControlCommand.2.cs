/*
 * Handles requests whose key is the K12CommandName.TIMER_CONTROL constant by passing the UTF-8
 * body to a new TimerControlCommandHandler. LogTimeCommandFilter times each call, and errors are
 * logged.
 */
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.Utility;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Command;
using System;
using System.Net.Sockets;
using System.Text;
using K12SmartLessonForPad.Forms.Facades;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.Window;


namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class TimerControlCommand: CommandBase<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// Unlike the other commands here, the key comes from a shared constant, so both routing
        /// and the Name given to the handler follow any change to it.
        /// </summary>
        public override string Name
        {
            get
            {
                return  K12CommandName.TIMER_CONTROL;
            }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                var str = Encoding.UTF8.GetString(requestInfo.Body);
                TimerControlCommandHandler timerControl = new TimerControlCommandHandler(Name);
                timerControl.Execute(str);
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown.
                LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }           
        }
    }
}
