/*
 * Per-connection state for a teacher ("T") or student ("S") client: login flag, name, kid and last
 * heartbeat time, which the login filter and the session factory read. Exceptions are logged and
 * answered with an "Error" message packaged under key "99" before the base handling, and an
 * unknown key gets an "Error:" text echoing it.
 */
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Forms.Manager;
using SuperSocket.Facility.Protocol;
using SuperSocket.SocketBase;
using System;

namespace K12SmartLessonForPad.Forms.SuperSocket
{
    public class K12SocketSession : AppSession<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// 是否已经登录
        /// </summary>
        public bool IsLoggedIn { get; set; }
        /// <summary>
        /// 客户端用户姓名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 客户端类型（教师或学生）
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// 客户端编号
        /// </summary>
        public string Kid { get; set; }
        /// <summary>
        /// 收心跳时间
        /// </summary>
        public DateTime HeartBeatTime { get; set; }

        /// <summary>连接成功之后的动作</summary>
        protected override void OnSessionStarted()
        {
            Console.WriteLine("连接成功.....");
        }
        /// <summary>
        /// 异常处理
        /// </summary>
        /// <param name="e"></param>
        protected override void HandleException(Exception e)
        {
            LoggerManager.LogInstance.Error("Session Exception", e);
            var buffer = PackageHelper.MessageToBytes("Error", "99");
            Send(buffer, 0, buffer.Length);
            base.HandleException(e);
        }
        protected override void HandleUnknownRequest(K12RequestInfo requestInfo)
        {
            // This plain-text reply goes through the string Send, not the packaged byte format
            // used for the exception reply.
            this.Send("Error:" + requestInfo.Key);
        }
        public override void Close(CloseReason reason)
        {
            // Pass-through override; K12SessionFactory closes sessions through it.
            base.Close(reason);
        }
        public override void Send(byte[] data, int offset, int length)
        {
            // Pass-through override used by K12SessionFactory for packaged byte messages.
            base.Send(data, offset, length);
        }
    }
}
