/*
 * Keeps at most one socket session per application key in a static dictionary, so a new connection
 * under an existing key closes and replaces the old one. The public SendMessage serializes the
 * data to JSON and packs it with the command through PackageHelper. It then sends the bytes to
 * that key's session, and does nothing if no session is registered.
 */
using K12SmartLesson.Common.Helpers;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace K12SmartLessonForPad.Forms.SuperSocket
{
    /// <summary>
    /// 处理所有应用程序客户端
    /// </summary>
    public class K12ApplicationSessionManager
    {
        public const string MutliScreenApplication = "MutliScreenApplication";
        private static Dictionary<string, K12SocketSession> _sessions = new Dictionary<string, K12SocketSession>();
        private static readonly object _sessionsLock = new object();



        public static void AddSession(string applicationKey,K12SocketSession session)
        {
            // A blank or whitespace key closes the connecting session and registers nothing.
            if(string.IsNullOrWhiteSpace(applicationKey))
            {
                session.Close();
                return;
            }

            lock (_sessionsLock)
            {
                if(_sessions.ContainsKey(applicationKey))
                {
                    var s = _sessions[applicationKey];
                    // The same session registering again is a no-op, so it does not close itself.
                    if (s == session)
                        return;
                    // The older session under the key is closed before the new one takes its
                    // place.
                    s.Close();

                    _sessions[applicationKey] = session;
                }
                else
                {
                    _sessions.Add(applicationKey,session);
                }
            }
        }

        public static void RemoveSession(K12SocketSession session)
        {
            lock (_sessionsLock)
            {
                // Removal looks up session.Kid, so it only finds a session that was registered
                // under a key equal to its Kid.
                if (_sessions.ContainsKey(session.Kid))
                {
                    _sessions.Remove(session.Kid);
                }
            }
        }

        private static void SendMessage( string applicationKey, byte[] message)
        {
            if (_sessions.ContainsKey(applicationKey))//如果包含字典，则发送消息
            {
                _sessions[applicationKey].TrySend(message,0,message.Length);
            }
        }
        public static void SendMessage(string applicationKey, string cmd, object data)
        {
            var sendStr = JsonConvert.SerializeObject(data);
            var sendByteArr = PackageHelper.MessageToBytes(sendStr, cmd);
            SendMessage(applicationKey, sendByteArr);

        }


    }
}
