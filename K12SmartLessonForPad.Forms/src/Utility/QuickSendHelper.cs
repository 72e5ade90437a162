/*
 * Pushes screen-lock state and adapter status to connected pad clients through K12SessionFactory
 * or a single session. Lock messages carry {"Type":"<status>"} built from
 * CacheStatus.ScreenStatus, are framed by PackageHelper.MessageToBytes with code "05", and can go
 * to one session, every client, one kid, or everyone except one kid. Unlock messages use Type "O".
 * Adapter status uses code "60".
 */
using K12AdapterLibrary;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models.AnswerAdapter;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLesson.Common.Helpers;
using Newtonsoft.Json;
using DataCache = K12AdapterLibrary.DataCache;

namespace K12SmartLessonForPad.Forms.Utility
{
    /// <summary>
    /// 快速发送信息到客户端
    /// </summary>
    public class QuickSendHelper
    {
        /// <summary>
        /// 发送锁屏信息
        /// </summary>
        /// <param name="session"></param>
        public static void SendLockScreen(K12SocketSession session)
        {
            // Nothing is sent unless CacheStatus.IsScreenLock is set, so a session gets a lock
            // message only while a lock is active.
            if (!CacheStatus.IsScreenLock)
            {
                return;
            }
            // The doubled braces in the format string produce literal { and }. ScreenStatus is
            // inserted without escaping, so it must not contain quotes or backslashes or the JSON
            // breaks.
            byte[] bytes = PackageHelper.MessageToBytes(string.Format("{{\"Type\":\"{0}\"}}", CacheStatus.ScreenStatus), "05");
            session.Send(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// 发送锁屏信息
        /// </summary>
        public static void SendLockScreen()
        {
            if (!CacheStatus.IsScreenLock)
            {
                return;
            }
            byte[] bytes = PackageHelper.MessageToBytes(string.Format("{{\"Type\":\"{0}\"}}", CacheStatus.ScreenStatus), "05");
            K12SessionFactory.SendMessageAllClient(bytes);
        }

        /// <summary>
        /// 根据kid发送
        /// </summary>
        public static void SendLockScreen(string kid)
        {
            if (!CacheStatus.IsScreenLock)
            {
                return;
            }
            byte[] bytes = PackageHelper.MessageToBytes(string.Format("{{\"Type\":\"{0}\"}}", CacheStatus.ScreenStatus), "05");
            K12SessionFactory.SendMessageByKid(kid, bytes);
        }

        /// <summary>
        /// This builds the same lock message as the other overloads but sends it to every client
        /// except the one matching kid.
        /// </summary>
        public static void SendLockScreenWithout(string kid)
        {
            if (!CacheStatus.IsScreenLock)
            {
                return;
            }
            byte[] bytes = PackageHelper.MessageToBytes(string.Format("{{\"Type\":\"{0}\"}}", CacheStatus.ScreenStatus), "05");
            K12SessionFactory.SendMessageWithoutKid(kid, bytes);
        }

        /// <summary>
        /// 解锁锁屏信息
        /// </summary>
        public static void SendUnlockScreen()
        {
            // The broadcast unlock is skipped when no lock is active. The per-kid overload below
            // sends "O" without checking.
            if (!CacheStatus.IsScreenLock)
            {
                return;
            }
            byte[] bytes = PackageHelper.MessageToBytes(string.Format("{{\"Type\":\"{0}\"}}", "O"), "05");
            K12SessionFactory.SendMessageAllClient(bytes);
        }

        /// <summary>
        /// 发送解锁信息
        /// </summary>
        public static void SendUnlockScreen(string kid)
        {
            byte[] bytes = PackageHelper.MessageToBytes(string.Format("{{\"Type\":\"{0}\"}}", "O"), "05");
            K12SessionFactory.SendMessageByKid(kid, bytes);
        }

        /// <summary>
        /// 发送适配器状态
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="session"></param>
        public static void SendAdapterBaseStatus(int cmd, K12SocketSession session = null)
        {
            // BaseStatus mirrors DataCache.DeviceInfo.IsConnect from K12AdapterLibrary, and
            // LastUsageType is the stored usage-type enum cast to int.
            var model = new BaseStatusModel();
            model.BaseStatus = DataCache.DeviceInfo.IsConnect;
            model.LastUsageType = (int)CustomerSettingManager.GetUsageType();
            byte[] package = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new PadBasicModel<BaseStatusModel>(cmd, model)), "60");

            // With the default null session, the status goes to the teacher connection instead of
            // a specific client.
            if (session != null)
            {
                session.Send(package, 0, package.Length);
            }
            else
            {
                K12SessionFactory.SendMessageToTeacher(package);
            }
        }
    }
}
