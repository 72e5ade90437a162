namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// 控制类型.
    /// </summary>
    public enum ControlTypes
    {
        /// <summary>
        /// 获取.
        /// </summary>
        Get = 0,

        /// <summary>
        /// 更新.
        /// </summary>
        Update = 1
    }
}
