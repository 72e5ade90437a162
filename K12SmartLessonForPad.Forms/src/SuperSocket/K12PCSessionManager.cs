/*
 * Tracks the middle-screen socket sessions by guid in a static dictionary, one session per guid,
 * closing the older one when a guid logs in again. MonitorHeartBeatTime closes every connected
 * session whose last heartbeat is more than 36 seconds old, drops it and publishes a
 * MultiScreenLoginEventModel with false for its key. Outgoing data is JSON-serialized and packed
 * with a command by PackageHelper, then sent to one key or to every session. Adding and removing
 * take the lock; the heartbeat scan and the send methods read the dictionary without it.
 */
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models.EventModels.MultiScreenModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace K12SmartLessonForPad.Forms.SuperSocket
{
    /// <summary>
    /// 处理中屏socket连接sessioon
    /// </summary>
    public class K12PCSessionManager
    {
        private static Dictionary<string, K12SocketSession> _sessions = new Dictionary<string, K12SocketSession>();
        private static readonly object _sessionsLock = new object();
        /// <summary>
        /// ToList copies the values at call time, so the returned list does not change when
        /// sessions are later added or removed.
        /// </summary>
        public static List<K12SocketSession> Sessions { get { return _sessions.Values.ToList(); } }


        public static void AddSession(string guid,K12SocketSession session)
        {
            //处理中屏重复消息
            if(string.IsNullOrWhiteSpace(guid))
            {
                LoggerManager.LogInstance.Error("中屏GUID为空");
                session.Close();
                return;
            }
            lock (_sessionsLock)
            {
                if (_sessions.ContainsKey(guid))
                {
                    var s = _sessions[guid];
                    // A repeated login from the same session object is ignored rather than closing
                    // itself.
                    if (s == session)
                        return;
                    // Both session names are logged before the older session is closed and
                    // replaced.
                    LoggerManager.LogInstance.Error("中屏重复登陆:"+ s.Name+" "+session.Name);
                    s.Close();
                    _sessions[guid] = session;
                }
                else
                {
                    _sessions.Add(guid,session);
                }
            }
        }

        public static void RemoveSession(K12SocketSession session)
        {
            try
            {
                // The lock covers only the if statement that follows.
                lock (_sessionsLock)
                if (_sessions.ContainsKey(session.Kid))
                {
                    // Only the exact stored instance is removed. If guid G held session A and B
                    // replaced it, a later RemoveSession(A) leaves B registered.
                    if (_sessions[session.Kid] == session)
                    {
                        _sessions.Remove(session.Kid);
                    }
                }
            }
            catch (Exception)
            {
                
               
            }
            
        }
        /// <summary>
        /// 按kid方式关闭socket连接
        /// </summary>
        /// <param name="kid"></param>
        private static void RemoveSession(string kid)
        {
            try
            {
                lock (_sessionsLock)
                if (_sessions.ContainsKey(kid))
                {
                    // The string overload closes the session with TimeOut before dropping it; in
                    // the heartbeat path the session was already closed once.
                    _sessions[kid].Close(global::SuperSocket.SocketBase.CloseReason.TimeOut);
                    _sessions.Remove(kid);
                }
            }
            catch (Exception)
            {


            }

        }

        public static void MonitorHeartBeatTime()
        {

            try
            {
                // Timed-out keys are collected first and removed after the loop, because removing
                // entries while indexing by position would shift the later ones.
                List<string> timeOutKids = new List<string>();

                if (_sessions.Count == 0)
                    return;
                for (int i = 0; i < _sessions.Count; i++)
                {


                    // Only connected sessions are checked; disconnected ones are left in the
                    // dictionary here.
                    if (_sessions.ElementAt(i).Value.Connected)
                    {
                        DateTime now = DateTime.Now;

                        // Example: last heartbeat at 10:00:00 and now 10:00:37 is later than
                        // 10:00:36, so the session times out; at exactly 10:00:36 it does not.
                        if (now.CompareTo(_sessions.ElementAt(i).Value.HeartBeatTime.AddSeconds(36)) > 0)
                        {
                            Console.WriteLine("执行超时：{0} vs {1}", DateTime.Now, _sessions.ElementAt(i).Value.HeartBeatTime);

                            _sessions.ElementAt(i).Value.Close(global::SuperSocket.SocketBase.CloseReason.TimeOut);
                            timeOutKids.Add(_sessions.ElementAt(i).Key);
                        }
                    }

                }
                if (timeOutKids.Count > 0)
                {
                    foreach(var kid in timeOutKids)
                    {
                        RemoveSession(kid);
                        // The login event carries the key, an empty second value and false.
                        EventBusManager.Instance.Publish(new MultiScreenLoginEventModel(kid,"",false));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the scan, so keys after the failure point are not removed or
                // published.
                LoggerManager.LogInstance.Error(ex);
            }
        }


        private static void SendMessage( string kid, byte[] message)
        {
            if(_sessions.ContainsKey(kid))//如果包含字典，则发送消息
            {
                _sessions[kid].TrySend(message,0,message.Length);
            }
        }
        private static void SendMessage(byte[] message)
        {
            // Broadcasts the same packed bytes to every registered session.
            foreach(var session in _sessions)
            {
                session.Value.TrySend(message, 0, message.Length);
            }
        }

        public static void SendMessage(string kid, string cmd, object data)
        {
            var sendStr = JsonConvert.SerializeObject(data);
            var sendByteArr = PackageHelper.MessageToBytes(sendStr, cmd);
            SendMessage(kid, sendByteArr);
            
        }
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="data"></param>
        public static void SendMessage(string cmd,object data)
        {
            var bytes=PackageHelper.MessageToBytes(JsonConvert.SerializeObject(data),cmd);
            SendMessage(bytes);
        }

    }
}
