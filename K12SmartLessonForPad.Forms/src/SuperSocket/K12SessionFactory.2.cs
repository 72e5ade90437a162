/*
 * Keeps two static registries of client sessions: Clients, a list that each connection joins
 * through AddConnectSession, and ClientsDict, keyed by kid, holding sessions logged in as teacher
 * ("T") or student ("S"). NewSessionValidCheck screens a login and AddNewClient registers it,
 * kicking any older session under the same kid with a "70" message and a close. The send methods
 * fan packaged messages out to one, some or all entries, while the disconnect and heartbeat paths
 * remove entries, notify the other side and publish status changes on the event bus. All state is
 * static, so every caller shares the same registries.
 */
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.AnswerAdapter.Models;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.UForms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.SuperSocket
{
    /// <summary>
    /// 客户端会话工厂
    /// </summary>
    public class K12SessionFactory
    {
        /// <summary>
        /// 客户端字典集
        /// </summary>
        static Dictionary<string, K12SocketSession> ClientsDict = new Dictionary<string, K12SocketSession>();
        /// <summary>
        /// 连接服务器的客户端AppSession集合
        /// </summary>
        public static List<K12SocketSession> Clients = new List<K12SocketSession>();
        /// <summary>
        /// Connected students as (kid, name) pairs; a student still in the dictionary but no longer
        /// connected is left out.
        /// </summary>
        public static List<Tuple<string, string>> ConnectStudent
        {
            get
            {
                List<Tuple<string, string>> results = new List<Tuple<string, string>>();
                foreach (var client in ClientsDict)
                {
                    if (client.Value.Type == "S" && client.Value.Connected)
                    {
                        results.Add(new Tuple<string, string>(client.Value.Kid, client.Value.Name));
                    }
                }
                return results;
            }
        }
        public static List<string> GetAllConnectStudentKid
        {
            get
            {
                List<string> result = new List<string>();
                foreach (var client in ClientsDict)
                {
                    if (client.Value.Type == "S" && client.Value.Connected)
                    {
                        result.Add(client.Value.Kid);
                    }
                }
                // Distinct drops repeated values, which can occur because the list holds each
                // session's Kid property rather than the dictionary key.
                return result.Distinct().ToList();
            }
        }
        /// <summary>
        /// 教师是否在线
        /// </summary>
        public static bool IsTeacherLogined
        {
            get
            {
                // True when any entry has type "T", connected or not; the teacher kid held by
                // CacheDataFactory is not consulted here.
                return ClientsDict.FirstOrDefault(p => p.Value.Type == "T").Value != null;
            }
        }
        /// <summary>
        /// Raised with true after a teacher disconnect leaves no other teacher session in the
        /// dictionary.
        /// </summary>
        public static event DisconnectHandler DisconnectEvent;
        public delegate void DisconnectHandler(bool isFinish);
        /// <summary>
        /// 在新连接中添加（只添加，无登录步骤）
        /// </summary>
        /// <param name="session"></param>
        public static void AddConnectSession(K12SocketSession session)
        {
            // Entries leave this list only through ServerClosed's Clear; disconnected ones stay
            // but are skipped by the Connected checks when sending.
            Clients.Add(session);
        }
        /// <summary>
        /// 登录或在线成功时添加，若已经存在，则踢掉
        /// </summary>
        /// <param name="client"></param>
        public static void AddNewClient(string kid, K12SocketSession client)
        {
            if (ClientsDict.Keys.Contains(kid))
            {
                K12SocketSession oldClient = ClientsDict[kid];
                // A repeated login on the same session just stores it again; a different session
                // under the same kid gets a "70" message built from DisconnectionReasonModel(3,
                // ...) and is closed before being replaced.
                if (oldClient.SessionID != client.SessionID)
                {
                    byte[] sdata = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new DisconnectionReasonModel(3, oldClient.Kid, oldClient.Type)), "70");
                    oldClient.Send(sdata, 0, sdata.Length);
                    LoggerManager.LogInstance.InfoFormat("出现重复登录,Kid为:{0}", kid);
                    ClientsDict[kid].Close(global::SuperSocket.SocketBase.CloseReason.ServerClosing);
                }
                ClientsDict[kid] = client;
            }
            else
            {
                ClientsDict.Add(kid, client);
            }
            // The online status event is only published for the smart classroom usage type.
            if (CacheDataFactory.Type == PCUsageType.SmartClassroom)
                EventBusManager.Instance.Publish(new SessionStatusChangedModel(kid, true, client.Type));
        }
        /// <summary>
        /// 移除客户端
        /// </summary>
        /// <param name="kid"></param>
        public static void RemoveClient(string kid)
        {
            // Removing an absent kid does nothing, and the session itself is not closed here.
            if (ClientsDict.Keys.Contains(kid))
            {
                ClientsDict.Remove(kid);
            }
        }
        /// <summary>
        /// 用户信息更新
        /// </summary>
        /// <param name="kid"></param>
        /// <param name="client"></param>
        public static void UpdataClient(string kid, K12SocketSession client)
        {
            // Only replaces an existing entry; an unknown kid is ignored rather than added.
            if (ClientsDict.Keys.Contains(kid))
            {
                ClientsDict[kid] = client;
            }
        }
        /// <summary>
        /// 清除学生端所有的登录状态(连接中的学生端，需重新放入连接client集合中)
        /// </summary>
        public static void ClearStudentsLoginStatus()
        {
            // Moves logged-in students back to connection-only state: they leave the dictionary,
            // so kid-addressed sends and student broadcasts skip them, and they are appended to
            // Clients.
            var studentItems = ClientsDict.Values.Where(p => p.Type == "S").ToList();
            studentItems.Select(p => p.Kid).ToList().ForEach(p => ClientsDict.Remove(p));
            Clients.AddRange(studentItems);
        }
        public static void RemoveTeacherClient()
        {
            // Requires the teacher kid to be in the dictionary, since the indexer throws
            // otherwise; the session is closed before its entry is removed.
            ClientsDict[CacheDataFactory.TeacherKid].Close(global::SuperSocket.SocketBase.CloseReason.Unknown);
            ClientsDict.Remove(CacheDataFactory.TeacherKid);
        }
        /// <summary>
        /// 发送消息给所有再连接的人，连接指连接过服务器的（无论登没登录）
        /// </summary>
        /// <param name="mes"></param>
        public static void SendMessageTOConnectSession(byte[] mes)
        {
            // Reaches every connected session that joined through AddConnectSession or
            // ClearStudentsLoginStatus, logged in or not.
            var mesList=Clients.Where(p => p.Connected);
            foreach (var client in mesList)
            {
                client.Send(mes, 0, mes.Length);
            }
        }
        /// <summary>
        /// 发送消息给教师
        /// </summary>
        /// <param name="message"></param>
        public static void SendMessageToTeacher(byte[] message)
        {
            if (ClientsDict.Count > 0)
            {
                // Skips the send when the teacher is absent or disconnected, and a false result
                // from TrySend is ignored.
                if (ClientsDict.Keys.Contains(CacheDataFactory.TeacherKid) && ClientsDict[CacheDataFactory.TeacherKid].Connected)
                {
                    ClientsDict[CacheDataFactory.TeacherKid].TrySend(message, 0, message.Length);
                }
                // This console line prints whenever the dictionary is non-empty, whether or not
                // anything was sent.
                Console.WriteLine("向教师端发送数据");
            }
        }
        /// <summary>
        /// 发送消息给指定的Kid
        /// </summary>
        /// <param name="kid"></param>
        /// <param name="message"></param>
        public static void SendMessageByKid(string kid, byte[] message)
        {
            // The message is silently dropped for an unknown or disconnected kid.
            if (ClientsDict.Keys.Contains(kid) && ClientsDict[kid].Connected)
            {
                ClientsDict[kid].Send(message, 0, message.Length);
            }
        }
        /// <summary>
        /// 发送消息给所有人（不给指定的人）
        /// </summary>
        /// <param name="kid"></param>
        /// <param name="message"></param>
        public static void SendMessageWithoutKid(string kid, byte[] message)
        {
            foreach (var key in ClientsDict)
            {
                // Only connected students other than kid receive it; teacher entries are skipped.
                if (key.Value.Type == "S" && key.Value.Connected && key.Key != kid)
                {
                    key.Value.Send(message, 0, message.Length);
                }
            }
        }
        /// <summary>
        /// 发送消息给所有人
        /// </summary>
        /// <param name="message"></param>
        public static List<string> SendMessageAllClient(byte[] message)
        {
            // Only students that are both connected and listed in CacheDataFactory.StudentList are
            // sent to; the result holds the Kid of each student whose TrySend succeeded, so three
            // eligible students with one failed send return two kids.
            var studentsKids = CacheDataFactory.StudentList.Select(p => p.Kid);  //记录发送前的学生Kid集合
            List<string> succKids = new List<string>();
            foreach (var item in ClientsDict.Where(p => p.Value.Type == "S" && p.Value.Connected && studentsKids.Contains(p.Key)).ToList())
            {
                if (item.Value.TrySend(message, 0, message.Length))
                {
                    succKids.Add(item.Value.Kid);
                }
            }
            return succKids;
        }
        /// <summary>
        /// 断开时的处理
        /// </summary>
        /// <param name="session"></param>
        /// <param name="value"></param>
        public static void ClientDisconnectHandler(K12SocketSession session, global::SuperSocket.SocketBase.CloseReason value)
        {
            // Any exception from the type-specific handling or from publishing is logged and not
            // rethrown.
            try
            {
                if (session.Type == "T")
                {
                    TeacherDisconnectHandler(session, value);
                }
                else if (session.Type == "S")
                {
                    StudentDisconnectHandler(session, value);
                }
                // Published for every session type, after the type-specific handling.
                EventBusManager.Instance.Publish(new SessionStatusChangedModel(session.Kid, false, session.Type));
            }
            catch (Exception ex)
            {

                LoggerManager.LogInstance.Error(ex);
            }
        }
        /// <summary>
        /// Tears down the lesson when a teacher session goes away: students get a "70" message, the
        /// entry is removed, active broadcast states are ended, and the close event, slide cache,
        /// external processes, annotations and answer-adapter sessions are all cleared.
        /// </summary>
        private static void TeacherDisconnectHandler(K12SocketSession session, global::SuperSocket.SocketBase.CloseReason value)
        {
            if (session.Type != "T")
                return;
            try
            {
                //存在相同的老师账户（账户表非唯一键）
                var repeatItem = ClientsDict.FirstOrDefault(p => p.Value.Type == "T" && session.SessionID != p.Value.SessionID && session.Kid == p.Value.Kid);
                if (repeatItem.Value != null)
                {
                    return;
                }

                SendMessageAllClient(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new DisconnectionReasonModel(1, session.Kid, session.Type)), "70"));
                // The entry is found by SessionID, not by kid, so a different session stored under
                // the same kid is not removed.
                var sessionItem = ClientsDict.FirstOrDefault(p => p.Value.Type == "T" && session.SessionID == p.Value.SessionID);
                if (sessionItem.Value != null)
                {
                    ClientsDict.Remove(sessionItem.Key);
                }
               
                // Ends the screen and broadcast states toward students before the close events are
                // raised.
                HandleTeacherDisconnect();
                // The end-of-lesson events fire only when no other teacher session remains in the
                // dictionary.
                if (ClientsDict.FirstOrDefault(p => p.Value.Type == "T" && session.SessionID != p.Value.SessionID).Value == null)
                {
                    EventBusManager.Instance.Publish(new DisconnectionReasonModel(0, session.Kid, session.Type));
                    DisconnectEvent?.Invoke(true);
                }
                //关闭连接,关闭教师端
                EventBusManager.Instance.Publish(new FormCloseInfo());
                // Everything from here on runs whether or not another teacher session remained.
                CachePPTSildesFrame.ClearCache();
                ProcessKiller.KillProcess();
                ProcessKiller.KillWPSPPTProcess();
                ProcessKiller.KillWPSCloudsve();
                ProcessKiller.KillWPSWordProcess();
                AnnotationManager.Instance.Clear();
                K12AdapterLibrary.AnswerAdapter.K12AnwerAdapterSessionFactory.ClearSession();
            }
            catch (Exception ex)
            {
                // Errors go to the session's own logger, so ClientDisconnectHandler still goes on
                // to publish the status change.
                session.Logger.Error("教师断线处理出错", ex);
            }
        }
        private static void StudentDisconnectHandler(K12SocketSession session, global::SuperSocket.SocketBase.CloseReason value)
        {
            if (session.Type != "S")
                return;
            try
            {
                // Tells the teacher that this student went offline, along with the current screen
                // lock flag; the payload is sent under key "01".
                var pm = new 
                {
                    Kid = session.Kid,
                    IsLock = CacheStatus.IsScreenLock,
                    Online = false
                };
                var data = Newtonsoft.Json.JsonConvert.SerializeObject(pm);
                //发消息给教师端
                SendMessageToTeacher(PackageHelper.MessageToBytes(data, "01"));
            }
            catch (Exception ex)
            {
                session.Logger.Error("学生断线处理出错", ex);
            }
        }
        /// <summary>
        /// 处理老师断线后状态
        /// </summary>
        private static void HandleTeacherDisconnect()
        {
            // A screen status of "L" is switched to "O" first, so the message sent to students
            // carries "O".
            if (CacheStatus.ScreenStatus == "L")
            {
                CacheStatus.ScreenStatus = "O";
                SendMessageAllClient(PackageHelper.MessageToBytes(string.Format("{{\"Type\":\"{0}\"}}", CacheStatus.ScreenStatus), "05"));
            }
            // CurrentStatus is a set of flags, so several of these end messages can go out in one
            // call before it is reset.
            if ((CacheStatus.CurrentStatus & CacheStatus.Status.轮询广播) == CacheStatus.Status.轮询广播)
            {
                SendMessageAllClient(PackageHelper.MessageToBytes(string.Format("{{\"Flag\":\"{0}\"}}", 2), "54"));//退出轮询广播
            }
            if ((CacheStatus.CurrentStatus & CacheStatus.Status.轮询广播屏控) == CacheStatus.Status.轮询广播屏控)
            {
                SendMessageAllClient(PackageHelper.MessageToBytes(string.Format("{{\"flag\":\"{0}\"}}", 1), "46"));//结束屏控
            }
            if ((CacheStatus.CurrentStatus & CacheStatus.Status.展示台状态) == CacheStatus.Status.展示台状态)
            {
                SendMessageAllClient(PackageHelper.MessageToBytes(Newtonsoft.Json.JsonConvert.SerializeObject(new K12SmartLessonForPad.Data.Dto.Models.ExhibitionLiveInfo() { Cmd = 5 }), "52"));
            }
            CacheStatus.CurrentStatus = CacheStatus.Status.未广播;
        }
        /// <summary>
        /// 检测客户端心跳处理
        /// </summary>
        public static void MonitorHeartBeatTime()
        {
            // Closes and removes every connected session whose last heartbeat is more than 36
            // seconds old, for example a heartbeat at 10:00:00 checked at 10:00:37; entries that
            // are already disconnected are left in the dictionary.
            try
            {

                List<string> removeKeys = new List<string>();
                if (ClientsDict.Count == 0)
                    return;
                for (int i = 0; i < ClientsDict.Count; i++)
                {
                    if (ClientsDict.ElementAt(i).Value.Connected)
                    {
                        // CompareTo is positive only when the current time is strictly later than
                        // the heartbeat plus 36 seconds.
                        var result = (DateTime.Now).CompareTo(ClientsDict.ElementAt(i).Value.HeartBeatTime.AddSeconds(36.0));
                        if (result > 0)
                        {
                            Console.WriteLine("执行超时：{0} vs {1}", DateTime.Now, ClientsDict.ElementAt(i).Value.HeartBeatTime);
                            ClientsDict.ElementAt(i).Value.Close(global::SuperSocket.SocketBase.CloseReason.TimeOut);
                            // Keys are only collected here and removed after the loop, so
                            // positions used by ElementAt stay valid while iterating.
                            removeKeys.Add(ClientsDict.ElementAt(i).Key);
                        }
                    }
                }
                if (removeKeys.Count > 0)
                {
                    foreach (var item in removeKeys)
                    {
                        RemoveClient(item);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }
        /// <summary>
        /// 服务器关闭时
        /// </summary>
        public static void ServerClosed()
        {
            // Each connected session, whether only connected or logged in, gets a "70" message
            // built from DisconnectionReasonModel(5, ...) and is closed; both registries are then
            // emptied.
            try
            {
                foreach (var item in Clients.Where(p => p.Connected))
                {
                    byte[] sdata = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new DisconnectionReasonModel(5, item.Kid, item.Type)), "70");
                    item.Send(sdata, 0, sdata.Length);
                    item.Close(global::SuperSocket.SocketBase.CloseReason.ServerClosing);
                }
                foreach (var item in ClientsDict.Where(p => p.Value.Connected))
                {
                    byte[] sdata = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new DisconnectionReasonModel(5, item.Value.Kid, item.Value.Type)), "70");
                    item.Value.Send(sdata, 0, sdata.Length);
                    item.Value.Close(global::SuperSocket.SocketBase.CloseReason.ServerClosing);
                }
                Clients.Clear();
                ClientsDict.Clear();
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(typeof(K12SessionFactory), ex);
            }
        }

        /// <summary>
        /// Returns false for a null login, an unknown type, or a teacher whose kid differs from an
        /// already registered teacher; in that case the new session, not the existing one, gets the
        /// "70" message and is closed. A student login returns true, but an older session under the
        /// same kid is told, closed and removed first.
        /// </summary>
        public static bool NewSessionValidCheck(LoginInfo loginInfo, K12SocketSession session)
        {
            if (loginInfo == null)
                return false;
            if (loginInfo.Type == "T")
            {
                // The school code is published before the duplicate check, so it goes out even for
                // a rejected teacher.
                EventBusManager.Instance.Publish(new SchoolCodeInput(loginInfo.SchoolCode));
                // A teacher with the same kid as the registered one passes this check.
                var item = ClientsDict.Values.FirstOrDefault(p => p.Type == "T" && p.Kid != loginInfo.Kid);
                if (item != null)
                {
                    //强制其退出
                    byte[] sdata = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new DisconnectionReasonModel(3, item.Kid, item.Type)), "70");
                    session.Send(sdata, 0, sdata.Length);
                    session.Close(global::SuperSocket.SocketBase.CloseReason.ServerClosing);
                    return false;
                }
                return true;
            }
            else if (loginInfo.Type == "S")
            {
                if (ClientsDict.Keys.Contains(loginInfo.Kid))
                {
                    K12SocketSession oldClient = ClientsDict[loginInfo.Kid];
                    if (oldClient.SessionID != session.SessionID)
                    {
                        byte[] sdata = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new DisconnectionReasonModel(3, oldClient.Kid, oldClient.Type)), "70");
                        oldClient.Send(sdata, 0, sdata.Length);
                        ClientsDict[loginInfo.Kid].Close(global::SuperSocket.SocketBase.CloseReason.ServerClosing);
                        LoggerManager.LogInstance.InfoFormat("学生端出现重复登录,Kid为:{0}", loginInfo.Kid);
                        ClientsDict.Remove(loginInfo.Kid);
                    }
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Closes the first registered teacher with a "70" message carrying disconnectType and msg,
        /// publishes DisconnectionReasonModel with Type 0, sends that Type 0 message to students
        /// and moves them back to connection-only state; nothing happens when no teacher is
        /// registered.
        /// </summary>
        public static void DisconnectTeacher(int disconnectType, string msg = "")
        {
            var teacherClient = ClientsDict.Values.FirstOrDefault(p => p.Type == "T");
            //关闭连接
            if (teacherClient != null)
            {
                byte[] sdata = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new DisconnectionReasonModel()
                {
                    Type = disconnectType,
                    Msg = msg
                }), "70");
                teacherClient.Send(sdata, 0, sdata.Length);
                teacherClient.Close(global::SuperSocket.SocketBase.CloseReason.ServerClosing);
                // Removed by the session's Kid property, which must match its dictionary key for
                // the entry to go.
                ClientsDict.Remove(teacherClient.Kid);
                //关闭教师端
                var discoonetionInfo = new DisconnectionReasonModel { Type = 0 };
                EventBusManager.Instance.Publish(discoonetionInfo);
                sdata = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(discoonetionInfo), "70");
                //通知学生端退出
                SendMessageAllClient(sdata);
                ClearStudentsLoginStatus();
            }
        }
    }
}
