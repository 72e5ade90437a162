namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// 控制类型.
    /// The version service knows two requests, Query and Upgrade; the other names are the same two
    /// requests as each caller words them (a student asking, a teacher publishing, the PC update).
    /// </summary>
    public enum ControlTypes
    {
        /// <summary>
        /// 获取.
        /// </summary>
        Query = 0,

        /// <summary>
        /// 更新.
        /// </summary>
        Upgrade = 1,

        Student = Query,

        UpdateSoft = Query,

        teacher = Upgrade,

        UpdateAPK = Upgrade
    }
}
