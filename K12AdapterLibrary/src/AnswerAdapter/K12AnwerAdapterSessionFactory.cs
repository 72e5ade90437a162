/*
 * Keeps the process-wide registry of handset sessions and turns address heartbeats into login and
 * disconnect events for the teacher side. Every heartbeat goes through AddSession, which either
 * refreshes a known session or, depending on CacheDataFactory's mode and student list, creates a
 * student or anonymous session, or parks the address in PreSessions until TeacherLogin promotes
 * it. MonitorHeartBeatTime marks stale sessions away and removes closed ones. Sessions,
 * PreSessions and _loginLock are static and shared by all callers.
 */
using K12AdapterLibrary.DataCache;
using K12SmartLessonForPad.EventBus;
using K12AdapterLibrary.Models;
using K12SmartLessonForPad.Data.Dto.Models;
using K12AdapterLibrary.Models.EventModel;
using K12AnswerAdapter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace K12AdapterLibrary.AnswerAdapter
{
    public class K12AnwerAdapterSessionFactory
    {
        private static List<K12AnwerAdapterSession> Sessions = new List<K12AnwerAdapterSession>();

        /// <summary>
        /// Records a handset address heard in network mode while no student list was loaded,
        /// together with the time it was last heard.
        /// </summary>
        internal class PreSessionModel
        {
            public PreSessionModel(byte[] macAddress)
            {
                this.MacAddress = macAddress;
                this.HeartBeat = DateTime.Now;
            }
            public byte[] MacAddress { get; private set; }
            public DateTime HeartBeat { get; set; }
        }

        private static List<PreSessionModel> PreSessions = new List<PreSessionModel>();
        /// <summary>
        /// Returns a (kid, name) pair for every session not marked away; the same kid can appear
        /// more than once.
        /// </summary>
        public static List<Tuple<string, string>> ConnectStudent
        {
            get
            {
                var list = new List<Tuple<string, string>>();
                var notAwayStudent = Sessions.Where(p => p.IsAway == false);
                foreach (var item in notAwayStudent)
                {
                    list.Add(new Tuple<string, string>(item.kid, item.name));
                }
                return list;
            }
        }

        /// <summary>
        /// 获取当前已连接的学生Kid集合
        /// </summary>
        public static List<string> GetAllConnectStudentKid
        {
            get
            {
                List<string> kidList = new List<string>();
                var notAwayStudent = Sessions.Where(p => p.IsAway == false);
                foreach (var item in notAwayStudent)
                {
                    kidList.Add(item.kid);
                }
                // Distinct removes repeated kids, so two present sessions that share one kid yield
                // a single entry.
                return kidList.Distinct().ToList();
            }
        }

        /// <summary>
        /// 获取当前已连接的学生Kid集合
        /// </summary>
        public static List<string> GetAllConnectStudentKidWithPreLogin
        {
            // Reads only Sessions, not PreSessions, and keeps duplicate kids.
            get
            {
                List<string> kidList = new List<string>();
                var notAwayStudent = Sessions.Where(p => p.IsAway == false);
                foreach (var item in notAwayStudent)
                {
                    kidList.Add(item.kid);
                }
                return kidList;
            }
        }

        public static void MonitorHeartBeatTime()
        {
            try
            {
                List<K12AnwerAdapterSession> updateSessions = new List<K12AnwerAdapterSession>();
                List<K12AnwerAdapterSession> removeSessions = new List<K12AnwerAdapterSession>();
                if (Sessions.Count == 0)
                {
                    return;
                }
                // Sessions to change are collected first and handled after the loop, so Sessions
                // is not modified while it is being indexed.
                for (int index = 0; index < Sessions.Count; index++)
                {
                    K12AnwerAdapterSession session = Sessions.ElementAt(index);
                    // A session silent for more than 120 seconds is both offline and closed, so it
                    // lands in both lists.
                    if (!session.IsOnline)
                    {
                        Console.WriteLine("执行超时：{0} vs {1}", System.DateTime.Now, session.HeartTime);
                        updateSessions.Add(session);
                    }

                    if (session.IsClosed)
                    {
                        removeSessions.Add(session);
                    }
                }
                if (updateSessions.Count > 0)
                {
                    foreach (var item in updateSessions)
                    {
                        // IsAway makes the disconnect event fire once per absence rather than on
                        // every monitor pass; AddSession clears the flag on the next heartbeat.
                        if (!item.IsAway)
                        {
                            item.IsAway = true;
                            SendDisconnectToTeacher(item);
                        }
                    }
                }
                if (removeSessions.Count > 0)
                {
                    foreach (var item in removeSessions)
                    {
                        // RemoveSession publishes its own disconnect event, including for a
                        // session already marked away.
                        RemoveSession(item);
                    }
                }
            }
            catch (Exception error)
            {
                // An exception ends the pass and is logged; sessions not yet handled wait for the
                // next call.
                EventBusManager.Instance.Publish(new LogEventData(error));
            }
        }

        public static void UpdateHeartBeatTime(byte[] macAddress)
        {
            AddSession(macAddress);
        }

        /// <summary>
        /// 添加会话链路
        /// </summary>
        /// <param name="macAddress"></param>
        public static void AddSession(byte[] macAddress)
        {
            // Path for a known handset, taken without the lock: it returns from away, a login
            // event is published on every heartbeat, and HeartTime is refreshed, which keeps
            // IsOnline true for another 36 seconds.
            var session = Sessions.FirstOrDefault(p => p.Match(macAddress));
            if (session != null)
            {
                if (session.IsAway)
                {
                    session.IsAway = false;
                }
                NotifyTeacherStudentLogin(session);
                session.HeartTime = DateTime.Now;

                return;
            }

            lock (_loginLock) //避免乱序
            {
                // Checked again here: another heartbeat of the same handset may have added it.
                if (Sessions.Exists(p => p.Match(macAddress)))
                    return;
                // In network mode with a loaded student list, sessions are created only for
                // handsets bound to a student. An unknown handset gets neither a session nor an
                // event.
                if (CacheDataFactory.CurrentUsageMode == CacheDataFactory.UsageMode.Network)
                {
                    if (CacheDataFactory.StudentList.Count > 0)
                    {
                        var student = CacheDataFactory.StudentList.FirstOrDefault(p => p.Match(macAddress));
                        if (student != null)
                        {
                            K12AnwerAdapterSession k12session = new K12AnwerAdapterSession(student);
                            Sessions.Add(k12session);
                            NotifyTeacherStudentLogin(k12session);
                        }
                    }
                    else
                    {
                        // With no student list yet, the address is parked, or its pre-session time
                        // is refreshed; TeacherLogin later turns these into sessions.
                        var session2 = PreSessions.FirstOrDefault(p => K12AnswerAdapter.Common.CompareBytes(p.MacAddress, macAddress));
                        if (session2 != null)
                        {
                            session2.HeartBeat = DateTime.Now;
                        }
                        else
                        {
                            PreSessions.Add(new PreSessionModel(macAddress));
                        }
                    }
                }
                else
                {
                    // In any other mode a session is always created, from the matching student if
                    // there is one and otherwise anonymously from the address, and then announced.
                    var student = CacheDataFactory.StudentList.FirstOrDefault(p => p.Match(macAddress));
                    K12AnwerAdapterSession u_session = null;
                    if (student != null)
                    {
                        u_session = new K12AnwerAdapterSession(student);
                        Sessions.Add(u_session);
                    }
                    else
                    {
                        u_session = new K12AnwerAdapterSession(macAddress);
                        Sessions.Add(u_session);
                    }
                    NotifyTeacherStudentLogin(u_session);
                }
            }


        }

        /// <summary>
        /// 移除会话链路
        /// </summary>
        /// <param name="session"></param>
        public static void RemoveSession(K12AnwerAdapterSession session)
        {
            // The Contains check means a second removal of the same session publishes nothing.
            if (Sessions.Contains(session))
            {
                Sessions.Remove(session);
                SendDisconnectToTeacher(session);
            }
        }

        /// <summary>
        /// 获取会话链路集合
        /// </summary>
        /// <returns></returns>
        public static List<K12AnwerAdapterSession> GetSessions()
        {
            // Returns the shared list itself, so changes made by the caller alter the registry.
            return Sessions;
        }

        /// <summary>
        /// 发送断开事件
        /// </summary>
        /// <param name="session"></param>
        private static void SendDisconnectToTeacher(K12AnwerAdapterSession session)
        {
            EventBusManager.Instance.Publish(new AdapterStatusChangedEventData(session, false));
        }

        /// <summary>
        /// 根据物理地址匹配，会话是否存在
        /// </summary>
        /// <param name="macAddress"></param>
        /// <returns></returns>
        public static bool ExistClient(byte[] macAddress)
        {
            return Sessions.Exists(p => p.Match(macAddress));
        }

        /// <summary>
        /// 根据物理地址匹配 获取会话
        /// </summary>
        /// <param name="macAddress"></param>
        /// <returns></returns>
        public static K12AnwerAdapterSession GetSession(byte[] macAddress)
        {
            // AddSession runs first, so this lookup also counts as a heartbeat and may create a
            // session or publish a login event. In network mode an unknown handset still yields
            // null.
            AddSession(macAddress);
            return Sessions.FirstOrDefault(p => p.Match(macAddress));
        }
        /// <summary>
        /// 根据SN匹配 获取会话
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        public static K12AnwerAdapterSession GetSession(string sn)
        {
            // Looks up by SN, case-insensitively, with no heartbeat side effects.
            return Sessions.FirstOrDefault(p => p.Match(sn));
        }

        /// <summary>
        /// 清空会话
        /// </summary>
        public static void ClearSession()
        {
            // Drops every session without publishing disconnect events; PreSessions are kept.
            Sessions.Clear();
        }

        #region 数据收集答题(整个发送教师端请求集合时才会响应)

        private static object _loginLock = new object();

        /// <summary>
        /// 教师端发送登录请求后，终端集合学生信息
        /// </summary>
        public static void TeacherLogin()
        {
            if (CacheDataFactory.CurrentUsageMode == CacheDataFactory.UsageMode.Network)//局域网模式
            {
                // With no students loaded, the method returns before the notification loop and
                // leaves PreSessions for a later call.
                if (CacheDataFactory.StudentList.Count <= 0)
                {
                    return;
                }
                lock (_loginLock) //避免乱序
                {
                    // A parked address becomes a session only if it matches a student and has no
                    // session yet. Unmatched addresses are discarded by the Clear below.
                    foreach (var preSession in PreSessions)
                    {
                        if (!Sessions.Exists(p => p.Match(preSession.MacAddress)))
                        {
                            var student = CacheDataFactory.StudentList.FirstOrDefault(p => p.Match(preSession.MacAddress));
                            if (student != null) //添加会话链路
                            {
                                K12AnwerAdapterSession session = new K12AnwerAdapterSession(student);
                                Sessions.Add(session);
                            }
                        }
                    }
                    PreSessions.Clear();
                }
            }
            else if (CacheDataFactory.CurrentUsageMode == CacheDataFactory.UsageMode.Single) //表格模式
            {
                // Single mode turns every parked address into a session: bound to its student if
                // one matches, anonymous otherwise.
                foreach (var preSession in PreSessions)
                {
                    var sstudent = CacheDataFactory.StudentList.FirstOrDefault(p => p.Match(preSession.MacAddress));
                    if (sstudent != null)
                    {
                        K12AnwerAdapterSession session = new K12AnwerAdapterSession(sstudent);
                        Sessions.Add(session);
                    }
                    else
                    {
                        K12AnwerAdapterSession session = new K12AnwerAdapterSession(preSession.MacAddress);
                        Sessions.Add(session);
                    }
                }
                PreSessions.Clear();
            }
            //自动还原链接
            lock (_loginLock)
            foreach (var item in Sessions)
            {
                // Login events are republished for every session not marked away, including
                // sessions created above, so the teacher side sees all current handsets.
                if (!item.IsAway)
                {
                    NotifyTeacherStudentLogin(item);
                }
            }
        }
        #endregion

        /// <summary>
        /// 开始问题-清空会话中的答题信息
        /// </summary>
        public static void ClearSessionAnswerStatus()
        {
            // New list and dictionary instances replace the old ones, so any code still holding
            // the previous collections keeps the old answers.
            foreach (var item in Sessions)
            {
                item.AnswerList = new List<string>();
                item.MapAnswer = new Dictionary<int, string[]>();
                item.IsAnswer = false;
            }
        }

        /// <summary>
        /// 更新会话学生信息
        /// </summary>
        /// <param name="list"></param>
        public static void UpdateSessionInfo(List<StudentInfo> list)
        {
            // Sessions are matched by kid, and only the first session with that kid is updated;
            // list entries without a session are ignored. AddSN skips known SNs and adds new ones.
            foreach (var item in list)
            {
                var currentItem = Sessions.FirstOrDefault(p => p.kid == item.Kid);
                if (currentItem != null)
                {
                    currentItem.name = item.Name;
                    currentItem.sNumber = item.SNumber;
                    currentItem.kid = item.Kid;
                    item.SnList.ForEach(p => { currentItem.AddSN(p); });
                }
            }
        }

        /// <summary>
        /// Publishes with true; SendDisconnectToTeacher publishes the same event type with false.
        /// </summary>
        private static void NotifyTeacherStudentLogin(K12AnwerAdapterSession session)
        {
            Console.WriteLine("NotifyTeacherStudentLogin");
            EventBusManager.Instance.Publish(new AdapterStatusChangedEventData(session, true));
        }
    }
}
