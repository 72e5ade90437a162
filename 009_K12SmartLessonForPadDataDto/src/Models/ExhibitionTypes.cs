namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// 演示类型.
    /// </summary>
    public enum ExhibitionTypes
    {
        /// <summary>
        /// 教师下发演示封包类型.
        /// </summary>
        TeacherIssued = 1,

        /// <summary>
        /// 学生演示请求封包类型.
        /// </summary>
        StudentRequest = 2,

        /// <summary>
        /// 教师指定学生演示封包类型.
        /// </summary>
        TeacherAssign = 3,

        /// <summary>
        /// 学生演示当前端完成演示封包类型.
        /// </summary>
        StudentExhibition = 4,

        /// <summary>
        /// 结束所有演示封包类型.
        /// </summary>
        EndAll =5
    }
}
