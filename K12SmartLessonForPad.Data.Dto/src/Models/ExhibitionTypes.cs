namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// 演示类型.
    /// The pad's "Cmd" of command "52"; each value below is listed with the name the handler
    /// uses for it.
    /// </summary>
    public enum ExhibitionTypes
    {
        /// <summary>
        /// 教师下发演示封包类型.
        /// </summary>
        TeacherIssued = 1,
        Init = TeacherIssued,

        /// <summary>
        /// 学生演示请求封包类型.
        /// </summary>
        StudentRequest = 2,
        Student = StudentRequest,

        /// <summary>
        /// 教师指定学生演示封包类型.
        /// </summary>
        TeacherAssign = 3,
        Show = TeacherAssign,

        /// <summary>
        /// 学生演示当前端完成演示封包类型.
        /// </summary>
        StudentExhibition = 4,
        Laser = StudentExhibition,

        /// <summary>
        /// 结束所有演示封包类型.
        /// </summary>
        EndAll =5,
        Destroy = EndAll
    }
}
