/*
 * Answers heartbeat requests keyed "02": it stamps the session with the receive time, sends back a
 * "02" packet with an empty message, and writes the session's Type and Kid to the console.
 */
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLesson.Common.Helpers;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Logging;
using SuperSocket.SocketBase.Metadata;
using System;
using K12SmartLessonForPad.Forms.Manager;


namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 心跳包处理事件
    /// </summary>
    [LogTimeCommandFilter]
    public class HeartBeatCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get
            {
                return "02";
            }
        }

       

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // The time is set first, so it is updated even if building or sending the reply
                // fails.
                session.HeartBeatTime = DateTime.Now;
                //接收Server端的心跳包不做处理，主动向Server端发送心跳包
                var data = requestInfo.Body;

                //使用Send()函数封装PackageHelper.MessageToBytes()发送心跳包
                var sendata = PackageHelper.MessageToBytes("", "02");
                // The whole packet is sent, from offset 0, on the same session the heartbeat came
                // from.
                session.Send(sendata, 0, sendata.Length);
				System.Console.WriteLine($"收到心跳包,Type-{session.Type},Kid-{session.Kid}");
            }
            catch (Exception ex)
            {
				System.Console.WriteLine($"心跳包出错,{ex.Message}");
				LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
                // Errors go to the console, the shared log and the session's own logger.
                session.Logger.Error("心跳包出错", ex);
            }
        }
    }
}
