namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// Client设备类型.
    /// </summary>
    public enum ClientTypes
    {
        /// <summary>
        /// Android设备.
        /// </summary>
        Android = 1,

        /// <summary>
        /// Ios设备.
        /// </summary>
        Ios = 2,

        /// <summary>
        /// Window系统.
        /// </summary>
        PC = 3
    }

    /// <summary>
    /// 用户PC软件使用类型
    /// </summary>
    public enum PCUsageType
    {
        /// <summary>
        /// 无限制
        /// </summary>
        [System.ComponentModel.Description("不限制")]
        None = 0,
        /// <summary>
        /// 平板小组互动版
        /// </summary>
        [System.ComponentModel.Description("Pad版本")]
        Pad = 1,
        /// <summary>
        /// 答题器
        /// </summary>
        [System.ComponentModel.Description("答题器版本")]
        AnswerAdpater = 2,
        /// <summary>
        /// 移动学习
        /// </summary>
        [System.ComponentModel.Description("移动版本")]
        Mobile = 3,
        [System.ComponentModel.Description("手写板")]
        WritePad = 4,
    }
}
