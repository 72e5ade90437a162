/*
 * Answers key "02" keep-alive requests. It stamps the session's HeartBeatTime with the local time
 * and sends back a "02" message with an empty body, built by PackageHelper.MessageToBytes.
 * Failures are written to the console, the shared logger and the session's own logger.
 */
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.Utility;
using SuperSocket.SocketBase.Command;
using System;
using System.Timers;
using K12SmartLesson.Common.Helpers;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class HeartBeatCommand: CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get { return "02"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // Set before the reply, so the time is already updated even if sending below
                // throws.
                session.HeartBeatTime = DateTime.Now;

                var body = PackageHelper.MessageToBytes("", "02");
                session.Send(body, 0, body.Length);


                Console.WriteLine($"收到心跳包,Type-{session.Type},Kid-{session.Kid}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"心跳包出错,{ex.Message}");
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
                session.Logger.Error("心跳包出错", ex);
            }
        }
    }
}
