namespace K12SmartLessonForPad.Data.Dto.Models.ToolModels
{
    /// <summary>
    /// 多彩计时器控制类型.
    /// </summary>
    public enum TimerControlType
    {
        /// <summary>
        ///开启.
        /// </summary>
        S = 1,

        /// <summary>
        ///暂停.
        /// </summary>
        P = 2,

        /// <summary>
        ///重置.
        /// </summary>
        R = 3,

        /// <summary>
        ///关闭.
        /// </summary>
        C = 4,

        /// <summary>
        ///设置时间.
        /// </summary>
        CH = 5
    }
}
