/*
 * Tracks which AlroTix writing pads are online in a static list keyed by uid, and mirrors that
 * into the cached students' IsLogin flag. A student matches a pad when its Wacom_SN equals the
 * pad's uid. AddSession and RemoveSession share one lock, so list changes and flag updates happen
 * one at a time; GetSession and NotifyWritePadOnlineStatus read the list without taking it.
 * NotifyWritePadOnlineStatus walks the current list and tells the teacher, through the AlroTix pad
 * manager, that each matched student is online.
 */
using K12AlroTixWritingPad.Models;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Forms.Manager;
using System.Collections.Generic;
using System.Linq;

namespace K12SmartLessonForPad.Forms.SuperSocket
{
    public class K12AlroTixWritingPadSessionFactory
    {
        /// <summary>
        /// The property returns this same list object, so callers see and can change the live
        /// collection.
        /// </summary>
        private static List<DevInfoModel> _onlineDevice = new List<DevInfoModel>();
        /// <summary>
        /// 在线设备
        /// </summary>
        public static List<DevInfoModel> OnlineDevice { get { return _onlineDevice; } }

        static object _lock = new object();

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        public static void AddSession(DevInfoModel model)
        {
            lock (_lock)
            {
                // A pad whose uid is already listed is not added again; the first model stays and
                // the new one is dropped, but the student flag below is still set.
                if (GetSession(model.uid) == null)
                {
                    _onlineDevice.Add(model);
                }
                //更新学生缓存的登陆状态
                var student = CacheDataFactory.StudentList.FirstOrDefault(p => p.Wacom_SN == model.uid);
                // Pads with no matching student only change the list; only the first student with
                // that serial is updated.
                if (student != null)
                {
                    student.IsLogin = true;
                }
            }
        }
        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="uid"></param>
        public static void RemoveSession(string uid)
        {
            lock (_lock)
            {
                var session = GetSession(uid);
                if (session != null)
                {
                    // Removing an unknown uid leaves the list unchanged but still clears a
                    // matching student's flag.
                    _onlineDevice.Remove(session);
                }
                //更新学生缓存的登陆状态
                var student = CacheDataFactory.StudentList.FirstOrDefault(p => p.Wacom_SN == uid);
                if (student != null)
                {
                    student.IsLogin = false;
                }
            }
        }
        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public static DevInfoModel GetSession(string uid)
        {
            return _onlineDevice.FirstOrDefault(p => p.uid == uid);
        }
        /// <summary>
        /// 上线通知
        /// </summary>
        public static void NotifyWritePadOnlineStatus()
        {
            for (int i = 0; i < _onlineDevice.Count; i++)
            {
                var device = _onlineDevice[i];
                // Pads without a matching student are skipped, so no teacher notification is sent
                // for them.
                var student = CacheDataFactory.StudentList.FirstOrDefault(p => p.Wacom_SN == device.uid);
                if (student != null)
                {
                    student.IsLogin = true;
                    AlroTixWritingPadManager.Instance.SendOnlineStatusToTeacher(student.Kid, true);
                }
            }
        }
    }
}
