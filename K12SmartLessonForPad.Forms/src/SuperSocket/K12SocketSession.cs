/*
 * Holds per-connection state that is set from outside. LoggedInValidationFilter reads the login
 * flag, and K12SessionFactory filters by Type, keys by Kid and closes sessions whose HeartBeatTime
 * is over 36 seconds old.
 */
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Forms.Manager;
using SuperSocket.SocketBase;
using System;

namespace K12SmartLessonForPad.Forms.SuperSocket
{
    public class K12SocketSession : AppSession<K12SocketSession,K12RequestInfo>
    {
        public bool IsLoggedIn { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }

        public string Kid { get; set; }
        public DateTime HeartBeatTime { get; set; }



        protected override void OnSessionStarted()
        {
            Console.WriteLine("连接成功.....");
        }

        protected override void HandleException(Exception e)
        {

            LoggerManager.LogInstance.Error("Session Exception", e);
            // Before base handling runs, the client is sent "Error" packed under "99".
            var data = PackageHelper.MessageToBytes("Error", "99");
            Send(data, 0, data.Length);
            base.HandleException(e);
        }

        /// <summary>
        /// Left empty, so requests with no matching command get no reply.
        /// </summary>
        protected override void HandleUnknownRequest(K12RequestInfo requestInfo)
        {
        }

        public override void Close(CloseReason reason)
        {
            base.Close(reason);
        }

        public override void Send(byte[] data, int offset, int length)
        {
            base.Send(data, offset, length);
        }
    }
}
