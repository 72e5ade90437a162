namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// 操作返回类型.
    /// Replies to the pads print the name ("Result":"Success" / "Error"), and JSON replies carry the
    /// number, so each value has one name and the numbers stay as they are.
    /// </summary>
    public enum ResultType
    {
        /// <summary>
        /// 成功.
        /// </summary>
        Success = 0,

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
        Error = 3,

        /// <summary>
        /// 为空.
        /// </summary>
        Null = 4,

        /// <summary>
        /// 数据库错误.
        /// </summary>
        DBError = 5,

        /// <summary>
        /// 无数据.
        /// </summary>
        NoDate = 6,

        /// <summary>
        /// 授权过期.
        /// </summary>
        AuthorizeExpired = 7,

        /// <summary>
        /// 未知错误.
        /// </summary>
        UnknownError = 8
    }
}
