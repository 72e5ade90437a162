/*
 * Pushes screen-lock state and board-adapter status to connected pad clients over the socket
 * layer. Each lock sender builds the same small JSON object from CacheStatus and packs it with
 * message code "05"; the senders differ only in target: one session, every client, one kid, or the
 * kid-excluding send. Every lock and unlock sender does nothing unless CacheStatus.IsScreenLock is
 * true. The status sender wraps the adapter's connection flag and last usage type in a
 * PadBasicModel and packs it with code "60".
 */
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models.AnswerAdapter;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.SuperSocket;
using Newtonsoft.Json;
using System;

namespace K12SmartLessonForPad.Forms.Utility
{
    /// <summary>
    /// 快速发送类
    /// </summary>
    public class QuickSendHelper
    {

        /// <summary>
        /// 发送锁屏
        /// </summary>
        /// <param name="session"></param>
        public static void SendLockScreen(K12SocketSession session)
        {
            if (!CacheStatus.IsScreenLock) return;

            // The doubled braces are string.Format escapes for literal braces, so a ScreenStatus
            // of X yields {"Type":"X"}.
            var response = string.Format("{{\"Type\":\"{0}\"}}", CacheStatus.ScreenStatus);

            var bytes = PackageHelper.MessageToBytes(response, "05");
            session.Send(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// 发送锁屏
        /// </summary>
        public static void SendLockScreen()
        {
            if (!CacheStatus.IsScreenLock) return;

            var response = string.Format("{{\"Type\":\"{0}\"}}", CacheStatus.ScreenStatus);

            var bytes = PackageHelper.MessageToBytes(response, "05");
            K12SessionFactory.SendMessageAllClient(bytes);
        }


        /// <summary>
        /// 发送锁屏
        /// </summary>
        /// <param name="kid"></param>
        public static void SendLockScreen(string kid)
        {
            if (!CacheStatus.IsScreenLock) return;

            var response = string.Format("{{\"Type\":\"{0}\"}}", CacheStatus.ScreenStatus);

            var bytes = PackageHelper.MessageToBytes(response, "05");
            K12SessionFactory.SendMessageByKid(kid, bytes);
        }


        /// <summary>
        /// 发送其他设备锁屏
        /// </summary>
        /// <param name="kid"></param>
        public static void SendLockScreenWithout(string kid)
        {
            if (!CacheStatus.IsScreenLock) return;

            var response = string.Format("{{\"Type\":\"{0}\"}}", CacheStatus.ScreenStatus);

            var bytes = PackageHelper.MessageToBytes(response, "05");
            K12SessionFactory.SendMessageWithoutKid(kid, bytes);
        }



        /// <summary>
        /// 发送解锁
        /// </summary>
        public static void SendUnlockScreen()
        {
            // The guard is the same as for locking, so the "O" message goes out only while the
            // cache still marks the screen locked; clearing IsScreenLock before calling this sends
            // nothing.
            if (!CacheStatus.IsScreenLock) return;
            var response = string.Format("{{\"Type\":\"{0}\"}}", "O");
            var bytes = PackageHelper.MessageToBytes(response, "05");
            K12SessionFactory.SendMessageAllClient(bytes);
        }


        /// <summary>
        /// 发送板书状态
        /// </summary>
        public static void SendAdapterBaseStatus(int cmd, K12SocketSession session = null)
        {
            var baseStatusModel = new BaseStatusModel();

            baseStatusModel.BaseStatus = K12AdapterLibrary.DataCache.DeviceInfo.IsConnect;
            // The usage type enum is sent as its integer value.
            baseStatusModel.LastUsageType = (int)CustomerSettingManager.GetUsageType();

            var basicModel = new PadBasicModel<BaseStatusModel>(cmd, baseStatusModel);
            var response = JsonConvert.SerializeObject(basicModel);

            var bytes = PackageHelper.MessageToBytes(response, "60");

            // When a session is given, the reply goes only to that session; with the default null,
            // it goes to the teacher through the session factory.
            if (session != null)
            {
                session.Send(bytes, 0, bytes.Length);
                return;
            }
            K12SessionFactory.SendMessageToTeacher(bytes);
        }
    }
}
