/*
 * Keeps the server's registry of sessions and routes messages and disconnect handling through it.
 * Sessions live in two static collections: ClientsDict is keyed by kid and holds one logged-in
 * session per kid, and Clients is a plain list fed by AddConnectSession. A login passes
 * NewSessionValidCheck and then AddNewClient. Sends pick their targets by Type and Connected, and
 * broadcasts also check the cached student list. ClientDisconnectHandler sends each close down the
 * teacher or student path, and the teacher path resets classroom state and drops every student
 * entry.
 */
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.ToolModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.Models.EventModels.CorrectingQuestion;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;
using SuperSocket.SocketBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace K12SmartLessonForPad.Forms.SuperSocket
{
    public class K12SessionFactory
    {
        /// <summary>
        /// ClientDisconnectHandler raises DisconnectEvent with true whenever a "T" session closes,
        /// before any grace wait starts.
        /// </summary>
        public delegate void DisconnectHandler(bool isFinish);
        public static event DisconnectHandler DisconnectEvent;
        public static event Action ReconnectEvent;
        /// <summary>
        /// Holds one entry per kid, so a second login with the same kid replaces or kicks the
        /// earlier session. Most lookups, sends and disconnect handling read this dictionary.
        /// </summary>
        private static Dictionary<string, K12SocketSession> ClientsDict = new Dictionary<string, K12SocketSession>();
        /// <summary>
        /// This list is independent of ClientsDict. SendMessageTOConnectSession broadcasts to its
        /// connected members, and ServerClosed closes them.
        /// </summary>
        public static List<K12SocketSession> Clients = new List<K12SocketSession>();
        /// <summary>
        /// Each read builds a new list of (Kid, Name) pairs for every connected "S" entry. Unlike
        /// GetAllConnectStudentKid, it does not remove duplicates.
        /// </summary>
        public static List<Tuple<string,string>> ConnectStudent
        {
            get
            {
                List<Tuple<string,string >> stus = new List<Tuple<string, string  >>();
                foreach (var item in ClientsDict)
                {
                    if (item.Value.Type == "S"&&item.Value.Connected)
                    {
                        stus.Add(new Tuple<string, string>(item.Value.Kid,item.Value.Name));
                    }
                }
                return stus;
            }
        }

        /// <summary>
        /// Applies the same filter as ConnectStudent but returns only kids, with Distinct so that
        /// each kid appears once.
        /// </summary>
        public static List<string> GetAllConnectStudentKid
        {
            get
            {
                List<string> stus = new List<string>();
                foreach (var item in ClientsDict)
                {
                    if (item.Value.Type == "S" && item.Value.Connected)
                    {
                        stus.Add(item.Value.Kid);
                    }
                }

                return stus.Distinct().ToList();
            }
        }
        /// <summary>
        /// 判断当前是否教师已经登录
        /// </summary>
        public static bool IsTeacherLogined
        {
            get {


                // Returns true when any entry has Type "T", even if that session is no longer
                // connected. When nothing matches, FirstOrDefault yields a default pair whose
                // Value is null.
                return ClientsDict.FirstOrDefault(p => p.Value.Type == "T").Value != null;
                
                }
        }

        /// <summary>
        /// Adds the session to Clients only, with no duplicate check. The session is not keyed by
        /// kid until AddNewClient runs.
        /// </summary>
        public static void AddConnectSession(K12SocketSession session)
        {
            Clients.Add(session);
        }

        public static void AddNewClient(string kid, K12SocketSession client)
        {
            // If the kid already has a session from another connection, the old session is sent a
            // KidLogin reason packed under "70", logged and closed, and the new session then takes
            // the slot. If it is the same session, the entry simply overwrites itself.
            if (ClientsDict.Keys.Contains(kid))
            {
                var oldClient = ClientsDict[kid];
                if (oldClient.SessionID != client.SessionID)
                {
                    var data = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new DisconnectionReasonModel((int)ConnectCloseReasonType.KidLogin,oldClient.Kid,oldClient.Type)), "70");
                    oldClient.Send(data, 0, data.Length);
                    LoggerManager.LogInstance.InfoFormat("出现重复登录,Kid为:{0}", kid);
                    ClientsDict[kid].Close(CloseReason.ServerClosing);
                }
                ClientsDict[kid] = client;
            }
            else
            {
                ClientsDict.Add(kid, client);
            }
            // Online-status events are published only when the cached usage type is SmartLesson.
            // Offline events in ClientDisconnectHandler are published regardless of that type.
            if(CacheDataFactory.Type== PCUsageType.SmartLesson)
            {
                EventBusManager.Instance.Publish(new DeviceOnOfflineStatusChanged(kid, true,client.Type), null);
            }
         
        }

        /// <summary>
        /// Removes by key without closing the session, and ignores unknown kids.
        /// </summary>
        public static void RemoveClient(string kid)
        {
            if (ClientsDict.Keys.Contains(kid))
            {
                ClientsDict.Remove(kid);
            }
        }

        /// <summary>
        /// Removes from the Clients list only and leaves ClientsDict unchanged.
        /// </summary>
        public static void RemoveClient(K12SocketSession client)
        {
            Clients.Remove(client);
        }

        /// <summary>
        /// Replaces the session only when the kid is already registered. An unknown kid is ignored,
        /// whereas AddNewClient would insert it.
        /// </summary>
        public static void UpdataClient(string kid, K12SocketSession client)
        {
            if (ClientsDict.Keys.Contains(kid))
            {
                ClientsDict[kid] = client;
            }
        }


        /// <summary>
        /// 当教师端断开的时候需要把学生的登录状态给清空
        /// </summary>
        public static void ClearStudentsLoginStatus()
        {
            // Matches every entry with Type "S", whether connected or not.
            var students = ClientsDict.Values.Where(p => p.Type == "S");
            // The kids are copied into a list first, because removing from ClientsDict while its
            // Values are being enumerated would throw InvalidOperationException.
            students.Select(p => p.Kid).ToList().ForEach(p =>
            {
                ClientsDict.Remove(p);
            });

            Clients.AddRange(students);
        }

        /// <summary>
        /// Expects CacheDataFactory.TeacherKid to be a registered key. Otherwise the indexer throws
        /// KeyNotFoundException before anything is closed or removed.
        /// </summary>
        public static void RemoveTeacherClient()
        {
            ClientsDict[CacheDataFactory.TeacherKid].Close(CloseReason.Unknown);
            ClientsDict.Remove(CacheDataFactory.TeacherKid);

        }

        /// <summary>
        /// Returns null for an unknown kid instead of throwing.
        /// </summary>
        public static K12SocketSession GetSession(string kid)
        {
            if (ClientsDict.ContainsKey(kid))
            {
                return ClientsDict[kid];
            }
            return null;
        }

        /// <summary>
        /// Sends to every connected session in Clients, not in ClientsDict, and uses Send rather
        /// than TrySend.
        /// </summary>
        public static void SendMessageTOConnectSession(byte[] mes)
        {
            var datas = Clients.Where(p => p.Connected);
            foreach (var item in datas)
            {
                item.Send(mes, 0, mes.Length);
            }
        }


        public static void SendMessageToTeacher(byte[] message)
        {
            // Finds the teacher by CacheDataFactory.TeacherKid, not by Type, and ignores the
            // TrySend result. The console line is written even when nothing was sent.
            if (ClientsDict.Count <= 0)
                return;
            if (ClientsDict.Keys.Contains(CacheDataFactory.TeacherKid) && ClientsDict[CacheDataFactory.TeacherKid].Connected)
            {
                ClientsDict[CacheDataFactory.TeacherKid].TrySend(message, 0, message.Length);
            }

            Console.WriteLine("向教师端发送数据");
        }

        /// <summary>
        /// 向指定连接发送消息
        /// </summary>
        /// <param name="kid"></param>
        /// <param name="message"></param>
        public static void SendMessageByKid(string kid, byte[] message)
        {
            // Does nothing when the kid is unknown or its session is no longer connected.
            if (ClientsDict.Keys.Contains(kid) && ClientsDict[kid].Connected)
            {
                ClientsDict[kid].Send(message, 0, message.Length);
            }

        }


        /// <summary>
        /// 向除了kid电脑以外的所有客户端发送数据
        /// </summary>
        /// <param name="kid">客户端kid</param>
        /// <param name="message">要发送的消息</param>
        public static void SendMessageWithoutKid(string kid, byte[] message)
        {
            // Only "S" entries are targeted, so the message reaches every connected student except
            // the given kid.
            foreach (var item in ClientsDict)
            {
                if (item.Value.Type == "S" && item.Value.Connected && item.Key != kid)
                {
                    item.Value.Send(message, 0, message.Length);
                }
            }
        }


        /// <summary>
        /// 发送全部在线数据
        /// </summary>
        /// <param name="message"></param>
        public static List<string> SendMessageAllClient(byte[] message)
        {
            // Targets must pass three filters: Type "S", Connected, and a kid present in
            // CacheDataFactory.StudentList. For example, with A connected and listed, B connected
            // but not listed, and C listed but disconnected, only A is tried.
            var studentsKids = CacheDataFactory.StudentList.Select(p => p.Kid);
            List<string> wasSendSuccessKids = new List<string>();
            // ToList takes the matching entries before any send starts. The returned list holds
            // only the kids whose TrySend returned true, so callers can tell who received the
            // message.
            foreach (var item in ClientsDict.Where(p => p.Value.Type == "S" && p.Value.Connected && studentsKids.Contains(p.Key)).ToList())
            {

                if (item.Value.TrySend(message, 0, message.Length))
                {

                    wasSendSuccessKids.Add(item.Value.Kid);
                }
            }
            return wasSendSuccessKids;
        }

        public static void ClientDisconnectHandler(K12SocketSession session, CloseReason value)
        {
            try
            {
                // On SocketError the teacher cleanup is deferred to a background task. It waits 30
                // seconds and runs TeacherDisconnectHandler only if no connected "T" entry exists
                // by then, which leaves time to reconnect. For any other close reason, cleanup
                // runs at once.
                if (session.Type == "T")
                {
                    DisconnectEvent?.Invoke(true);
                    if (value == CloseReason.SocketError)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            System.Threading.Thread.Sleep(30000);
                            var teacher = ClientsDict.FirstOrDefault(p => p.Value.Type == "T");
                            if (teacher.Value == null || !teacher.Value.Connected)
                                TeacherDisconnectHandler(session, value);
                        });
                    }
                    else
                    {
                        TeacherDisconnectHandler(session, value);
                    }

                }
                else if (session.Type == "S")
                {
                    StudentDisconnectHandler(session, value);
                }

                // The offline event is published for every closing session, including "P" and "A"
                // types. For a teacher it goes out before any deferred cleanup has run.
                EventBusManager.Instance.Publish(new DeviceOnOfflineStatusChanged(session.Kid, false, session.Type), null);
            }
            catch (Exception ex)
            {
                // Exceptions from this method are logged and swallowed. The delayed task runs
                // outside this try, but TeacherDisconnectHandler catches its own exceptions.
                LoggerManager.LogInstance.Error(ex);
            }
        }

        private static void TeacherDisconnectHandler(K12SocketSession session, CloseReason value)
        {
            if (session.Type != "T")
                return;

            try
            {
                EventBusManager.Instance.Publish(new StudentLoginVisibleInfo { IsVisible = false }, null);
                // If another "T" session with the same kid but a different SessionID is
                // registered, the teacher has already logged in again, so nothing is torn down.
                var teacher = ClientsDict.FirstOrDefault(p => p.Value.Type == "T" && session.SessionID != p.Value.SessionID && session.Kid == p.Value.Kid);
                if (teacher.Value != null)
                    return;

                // Students get the TeacherOffline reason before ClearStudentsLoginStatus runs,
                // because SendMessageAllClient only reaches kids that are still in ClientsDict.
                SendMessageAllClient(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new DisconnectionReasonModel((int)ConnectCloseReasonType.TeacherOffline, session.Kid, session.Type)), "70"));
                // Removes the entry only if it still holds this exact session, so a newer session
                // under the same kid stays registered.
                var firstTC = ClientsDict.FirstOrDefault(p => p.Value.Type == "T" && session.SessionID == p.Value.SessionID);
                if (firstTC.Value != null)
                {
                    ClientsDict.Remove(firstTC.Key);
                }

                // Must run before the students are cleared, so that its exit commands still reach
                // them.
                HandleTeacherDisconnect();
                // The TeacherDisconnect event is published locally only when no other "T" session
                // remains.
                if (ClientsDict.FirstOrDefault(p => p.Value.Type == "T" && session.SessionID != p.Value.SessionID).Value == null)
                {
                    EventBusManager.Instance.Publish(new DisconnectionReasonModel((int)ConnectCloseReasonType.TeacherDisconnect, session.Kid, session.Type), null);
                }

                // From here, local classroom state is reset: open forms, the timer, the slide
                // cache, external processes, annotations, adapter sessions, correcting state and
                // the screen lock.
                EventBusManager.Instance.Publish(new FormCloseInfo(), null);
                EventBusManager.Instance.Publish(new TimerControlInfo { Flag = TimerControlType.ShutDown.ToString() }, null);
                CachePPTSildesFrame.ClearCache();
                ProcessKiller.KillProcess();
                ProcessKiller.KillWPSPPTProcess();
                ProcessKiller.KillWPSCloudsve();
                ProcessKiller.KillWPSWordProcess();
                AnnotationManager.Instance.Clear();
                K12AdapterLibrary.AnswerAdapter.K12AnwerAdapterSessionFactory.ClearSession();
                EventBusManager.Instance.Publish(new CorrectingTypeChangedEventModel()
                {
                    id = "",
                    flag = 3
                }, null);
                QuickSendHelper.SendUnlockScreen();
                // Runs as the last step and drops every student entry, so students must log in
                // again afterwards.
                ClearStudentsLoginStatus();
          
            }
            catch (Exception ex)
            {
                session.Logger.Error("教师断线处理出错", ex);
            }

        }

        private static void StudentDisconnectHandler(K12SocketSession session, CloseReason value)
        {
            if (session.Type != "S")
                return;
            try
            {
                // Tells the teacher that a student dropped, packing the kid, the current
                // screen-lock state and IsUnLockSuccess false under "01". Any failure goes to the
                // session's logger.
                SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new { Kid = session.Kid, IsLocked = CacheStatus.IsScreenLock, IsUnLockSuccess = false }), "01"));
            }
            catch (Exception ex)
            {
                session.Logger.Error("学生断线处理出错", ex);
            }

        }

        private static void HandleTeacherDisconnect()
        {
            // A locked screen ("L") is switched to "O" and the new status is broadcast to
            // students.
            if (CacheStatus.ScreenStatus == "L")
            {
                CacheStatus.ScreenStatus = "O";
                SendMessageAllClient(PackageHelper.MessageToBytes(string.Format("{{\"Type\":\"{0}\"}}", CacheStatus.ScreenStatus), "05"));

            }
            // CurrentStatus is a flag set, so each mode is tested with a mask and several modes
            // can fire in one call. For example, with IsStartExam and IsExhibition set, two exit
            // messages go out, under "54" and "52".
            if ((CacheStatus.CurrentStatus & CacheStatus.Status.IsStartExam) == CacheStatus.Status.IsStartExam)
            {
                SendMessageAllClient(PackageHelper.MessageToBytes(string.Format("{{\"Flag\":\"{0}\"}}", (int)SurveyFlag.Exit), "54"));
            }

            if ((CacheStatus.CurrentStatus & CacheStatus.Status.IsStartAnswer) == CacheStatus.Status.IsStartAnswer)
            {
                SendMessageAllClient(PackageHelper.MessageToBytes(string.Format("{{\"flag\":\"{0}\"}}", (int)AnswerFlag.Exit), "46"));
            }

            if ((CacheStatus.CurrentStatus & CacheStatus.Status.IsExhibition) == CacheStatus.Status.IsExhibition)
            {
                SendMessageAllClient(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new ExhibitionLiveInfo() { Cmd = 5 }), "52"));
            }

            // The reset comes after all the checks, because resetting first would skip every exit
            // message.
            CacheStatus.CurrentStatus = CacheStatus.Status.None;
        }

        /// <summary>
        /// Closes connected sessions whose HeartBeatTime is more than 36 seconds old. For example,
        /// with a last heartbeat at 10:00:00, a check at 10:00:37 closes the session with TimeOut.
        /// A check at exactly 10:00:36 keeps it open, because CompareTo must return more than zero.
        /// </summary>
        public static void MonitorHeartBeatTime()
        {
            try
            {
                List<string> forRemoveKids = new List<string>();

                if (ClientsDict.Count == 0)
                    return;

                for (int i = 0; i < ClientsDict.Count; i++)
                {
                    if (ClientsDict.ElementAt(i).Value.Connected)
                    {
                        var now = DateTime.Now;
                        if (now.CompareTo(ClientsDict.ElementAt(i).Value.HeartBeatTime.AddSeconds(36)) > 0)
                        {
                            Console.WriteLine("执行超时：{0} vs {1}", DateTime.Now, ClientsDict.ElementAt(i).Value.HeartBeatTime);
                            ClientsDict.ElementAt(i).Value.Close(CloseReason.TimeOut);
                            // Kids are removed only after the loop, because removing during this
                            // index-based walk over ClientsDict would shift positions and skip
                            // entries.
                            forRemoveKids.Add(ClientsDict.ElementAt(i).Key);

                        }
                    }

                }

                if (forRemoveKids.Count > 0)
                {
                    foreach (var item in forRemoveKids)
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

        public static void ServerClosed()
        {
            try
            {


                // Every connected session in Clients and then in ClientsDict is sent a ServerPause
                // reason under "70" and closed with ServerClosing. Both collections are then
                // cleared, including disconnected entries. An exception is logged and stops the
                // remaining sends.
                foreach (var item in Clients.Where(p => p.Connected))
                {
                    var data = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new DisconnectionReasonModel((int)ConnectCloseReasonType.ServerPause, item.Kid, item.Type)), "70");
                    item.Send(data, 0, data.Length);
                    item.Close(CloseReason.ServerClosing);
                }


                foreach (var item in ClientsDict.Where(p => p.Value.Connected))
                {
                    var data = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new DisconnectionReasonModel((int)ConnectCloseReasonType.ServerPause, item.Value.Kid, item.Value.Type)), "70");
                    item.Value.Send(data, 0, data.Length);
                    item.Value.Close(CloseReason.ServerClosing);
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
        /// 新 session合法性检测
        /// </summary>
        /// <param name="loginInfo"></param>
        /// <param name="session"></param>
        /// <returns></returns>
        public static bool NewSessionValidCheck(LoginInfo loginInfo, K12SocketSession session)
        {
            // Returns false for null input or an unrecognised Type, and accepts "P" and "A"
            // without any check.
            if (loginInfo == null) return false;

            // A teacher whose kid differs from the registered teacher's is refused. The new
            // session is told the other teacher's kid, closed, and false is returned. A teacher
            // with the same kid is let through.
            if (loginInfo.Type == "T")
            {
                var otherteacher = ClientsDict.Values.FirstOrDefault(p => p.Type == "T" && p.Kid != loginInfo.Kid);
                if (otherteacher != null)
                {
                    var data = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new DisconnectionReasonModel((int)ConnectCloseReasonType.KidLogin, otherteacher.Kid, otherteacher.Type)), "70");
                    session.Send(data, 0, data.Length);
                    session.Close(CloseReason.ServerClosing);
                    return false;
                }
                return true;
            }
            else if (loginInfo.Type == "S")
            {
                //这里判断是不是相同的电脑发的登录请求，如果是不同电脑就踢掉原来的电脑
                if (ClientsDict.Keys.Contains(loginInfo.Kid))
                {
                    var oldClient = ClientsDict[loginInfo.Kid];
                    if (oldClient.SessionID != session.SessionID)
                    {
                        var data = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new DisconnectionReasonModel((int)ConnectCloseReasonType.KidLogin, oldClient.Kid, oldClient.Type)), "70");
                        oldClient.Send(data, 0, data.Length);
                        ClientsDict[loginInfo.Kid].Close(CloseReason.ServerClosing);
                        LoggerManager.LogInstance.InfoFormat("学生端出现重复登录,Kid为:{0}", loginInfo.Kid);
                        ClientsDict.Remove(loginInfo.Kid);
                    }
                }
                return true;
            }
            else if (loginInfo.Type == "P" || loginInfo.Type == "A")
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// 断开教师端
        /// </summary>
        public static void DisconnectTeacher(int disconnectType, string msg = "")
        {
            // Handles only the first "T" entry and does nothing if none exists. The teacher
            // receives the caller's type and message under "70", is closed and removed.
            // TeacherDisconnect is then published locally and broadcast to students before their
            // entries are cleared.
            var teacher = ClientsDict.Values.FirstOrDefault(p => p.Type == "T");
            if (teacher != null)
            {
                var data = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new DisconnectionReasonModel() { Type = disconnectType, Msg = msg }), "70");
                teacher.Send(data, 0, data.Length);
                teacher.Close(CloseReason.ServerClosing);
                ClientsDict.Remove(teacher.Kid);


                var hostendDisconnectModel = new DisconnectionReasonModel() { Type = (int)ConnectCloseReasonType.TeacherDisconnect };
                EventBusManager.Instance.Publish(hostendDisconnectModel, null);

                data = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(hostendDisconnectModel), "70");
                SendMessageAllClient(data);
                ClearStudentsLoginStatus();
            }

        }

        public static void TeacherReconnect()
        {
            // Only raises ReconnectEvent and leaves ClientsDict unchanged.
            ReconnectEvent?.Invoke();
        }
    }
}
