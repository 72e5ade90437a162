namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// 操作返回类型.
    /// </summary>
    public enum ResultType
    {
        /// <summary>
        /// 成功.
        /// </summary>
        Sucess = 0,

        /// <summary>
        /// 失败.
        /// </summary>
        Fail = 1,

        /// <summary>
        /// 停止.
        /// </summary>
        Exit = 2,

        /// <summary>
        /// 异常.
        /// </summary>
        Ex = 3,

        /// <summary>
        /// 为空.
        /// </summary>
        Null = 4
    }
}
