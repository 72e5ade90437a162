namespace K12SmartLessonForPad.Data.Dto.Interfaces
{
    /// <summary>
    /// Login roles as the "01" login carries them in Type; the session keeps the same string.
    /// </summary>
    public static class LoginType
    {
        /// <summary>
        /// 教师端
        /// </summary>
        public const string bt_teacher = "T";

        /// <summary>
        /// 学生端
        /// </summary>
        public const string bt_onlinestudent = "S";

        /// <summary>
        /// 多屏互动手机端
        /// </summary>
        public const string bt_appMobile = "P";

        /// <summary>
        /// 辅助程序(多屏互动大屏)
        /// </summary>
        public const string bt_AidPlatform = "A";
    }
}
