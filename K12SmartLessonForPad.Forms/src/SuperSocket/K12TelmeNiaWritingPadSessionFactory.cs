/*
 * Keeps the online TelmeNia pads in a static list and sets the cached students' IsLogin flag as
 * pads are added and removed, under one shared lock. NotifyWritePadOnlineStatus reports each
 * online pad's student to the teacher as online through TelmeNiaWritingPadManager, reading the
 * list without the lock. AddMacAddressToRoute rebuilds the pad routing: it stops routing,
 * registers every student's 17-character Wacom_SN, then starts routing again.
 */
using K12TelmeNiaWritingPad.Models;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.Manager;
using System;
using System.Collections.Generic;
using System.Linq;

namespace K12SmartLessonForPad.Forms.SuperSocket
{
    /// <summary>
    /// Same role as the AlroTix factory, but pads are keyed by MAC address, which students store in
    /// Wacom_SN.
    /// </summary>
    public class K12TelmeNiaWritingPadSessionFactory
    {

        private static List<TelmeNiaDeviceInfo> _onlineDevice = new List<TelmeNiaDeviceInfo>();
        /// <summary>
        /// 在线设备
        /// </summary>
        public static List<TelmeNiaDeviceInfo> OnlineDevice { get { return _onlineDevice; } }

        static object _lock = new object();

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        public static void AddSession(TelmeNiaDeviceInfo model)
        {
            lock (_lock)
            {
                // A pad whose mac is already listed is not added again, but a matching student is
                // still marked as logged in.
                if (GetSession(model.mac) == null)
                {
                    _onlineDevice.Add(model);
                }
                //更新学生缓存的登陆状态
                var student = CacheDataFactory.StudentList.FirstOrDefault(p => p.Wacom_SN == model.mac);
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
                // The value passed as uid is compared against each pad's mac.
                var session = GetSession(uid);
                if (session != null)
                {
                    // An unlisted value leaves the list unchanged but still clears a matching
                    // student's flag.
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
        public static TelmeNiaDeviceInfo GetSession(string uid)
        {
            return _onlineDevice.FirstOrDefault(p => p.mac == uid);
        }
        /// <summary>
        /// 上线通知
        /// </summary>
        public static void NotifyWritePadOnlineStatus()
        {
            for (int i = 0; i < _onlineDevice.Count; i++)
            {
                var device = _onlineDevice[i];
                var student = CacheDataFactory.StudentList.FirstOrDefault(p => p.Wacom_SN == device.mac);
                // Only the first student whose Wacom_SN equals the pad's mac is marked and
                // reported; unmatched pads are skipped.
                if (student != null)
                {
                    student.IsLogin = true;
                    TelmeNiaWritingPadManager.Instance.SendOnlineStatusToTeacher(student.Kid, true);
                }
            }
        }

        /// <summary>
        /// 添加路由
        /// </summary>
        public static void AddMacAddressToRoute() 
        {
            //添加mac
            K12TelmeNiaWritingPad.WritePadManager.Instance.StopRouting();

            // Registration happens between StopRouting and StartRouting, so routing resumes with
            // the full set of addresses.
            foreach (var student in CacheDataFactory.StudentList)
            {
                // Entries that are blank or not exactly 17 characters long, the length of six
                // two-digit pairs with five separators, are skipped; the content is not checked
                // further.
                if (!string.IsNullOrWhiteSpace(student.Wacom_SN) && student.Wacom_SN.Length == 17) 
                {
                    Console.WriteLine("添加mac地址:"+ student.Wacom_SN);
                    K12TelmeNiaWritingPad.WritePadManager.Instance.RegisterWritePadMacAddress(student.Wacom_SN);
                }
            }

            K12TelmeNiaWritingPad.WritePadManager.Instance.StartRouting();
        }

    }
}
