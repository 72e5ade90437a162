namespace K12SmartLessonForPad.Data.Dto.Models.ToolModels
{
    /// <summary>
    /// 多彩计时器控制类型.
    /// TimerControlInfo.Flag is a string holding the name (TimerControlType.ShutDown.ToString()),
    /// so every value keeps a name of its own.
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
        CH = 5,

        /// <summary>
        ///教师断开时关闭计时器.
        /// </summary>
        ShutDown = 6
    }
}
