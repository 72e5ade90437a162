/*
 * Process-wide classroom state: activity flags, screen-lock status, correcting mode, network mode
 * and the beta setting. Status is a flags enum, so CurrentStatus can hold several activities at
 * once, and the trailing names reuse existing bits.
 */
namespace K12SmartLessonForPad.Data.Dto.DataCache
{
    using K12SmartLessonForPad.Data.Dto.Models;
    using System;
    using System.Configuration;

    public class CacheStatus
    {
        [Flags]
        public enum Status
        {
            None = 0,
            /// <summary>
            /// Each value is a distinct bit, so combinations add up; Boradcast | StudentShow is 5.
            /// Test membership with &amp; or HasFlag, not ==.
            /// </summary>
            Boradcast = 1 << 0,
            StudentShared = 1 << 1,
            StudentShow = 1 << 2,
            AssignStudentShow = 1 << 3,
            StartShare = 1 << 4,
            KidLivingStart = 1 << 5,
            ExhibitionLivingStart = 1 << 6,
            CloudLivingStart = 1 << 7,
            PlatformControl = 1 << 8,
            KidLivingControl = 1 << 9,
            JointControlling = 1 << 10,
            // Read when the teacher drops, to end what is still running: each is the bit that the
            // command starting it sets ("46" sharing, "54" live watch, "52" platform live).
            IsStartAnswer = StartShare,
            IsStartExam = KidLivingStart,
            IsExhibition = PlatformControl
        }
        public const string SCREENLOCKSTATUS = "L";
        public const string SCREENUNLOCKSTATUS = "O";
        public static bool IsNeedActivate { get; set; } = false;
        public static Status CurrentStatus { get; set; }

        // 没有状态显示非锁定状态
        public static bool IsScreenLock => !string.IsNullOrEmpty(ScreenStatus) && ScreenStatus != SCREENUNLOCKSTATUS;
        public static string ScreenStatus = string.Empty;

        public enum QuestionCorrectingType
        {
            TeacherCorrecting,
            StudentSelfCorrecting,
            StudentOtherCorrecting
        }
        public static QuestionCorrectingType CurrentQuestionCorrectingType { get; set; } = QuestionCorrectingType.TeacherCorrecting;

        public static string CurrentExhibitionLivingKid { get; set; }

        public static int Beta
        {
            get
            {
                try
                {
                    // A missing or non-numeric key gives 0, because TryParse leaves 0 on failure:
                    // "1" gives 1, "yes" gives 0. The value feeds the beta parameter of
                    // Address.UpdateAddress.
                    string strBeta = ConfigurationManager.AppSettings.Get("Beta");
                    int iBeta = 0;
                    int.TryParse(strBeta, out iBeta);
                    return iBeta;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }
        public const string SINGLETEACHERKID = "000000";
        /// <summary>
        /// Network: the teacher signed in with a platform account (LAN); Single: the single-mode
        /// teacher Kid (WAN). The other names are the ones callers test.
        /// </summary>
        public enum NetworkMode
        {
            /// <summary>
            /// Every alias equals Network or Single, so compare values, not ToString names.
            /// </summary>
            Network,
            Single,
            LAN = Network,
            Online = Network,
            Internet = Network,
            WAN = Single,
            Offline = Single,
            Local = Single
        }
        public static NetworkMode CurrentNetworkMode { get; set; } = NetworkMode.Network;
        public static bool PCDocumentToolPanelDisplayStatus { get; set; } = false;
    }
}
