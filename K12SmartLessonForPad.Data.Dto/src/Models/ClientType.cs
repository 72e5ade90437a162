namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// Client设备类型.
    /// The numbers come from the pads ("ClientType" of command "08") and Config/Update.xml; the
    /// lower-case names are the same three values as callers spell them.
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
        IOS = 2,

        /// <summary>
        /// Window系统.
        /// </summary>
        PC = 3,

        android = Android,

        /// <summary>
        /// The iOS slot (StudentPadVersionCommandHandler files it under IosApkName).
        /// </summary>
        destop = IOS,

        pc = PC,

        /// <summary>
        /// The PC install package entry: a pad publishing ClientType pc raises the PC update,
        /// which reads this entry.
        /// </summary>
        StudentPad = PC
    }

    /// <summary>
    /// 用户PC软件使用类型
    /// The number is what the pad sends as "UsageType" (command "60") and what the settings file
    /// keeps; it follows the licence levels (1 pad, 2 clicker, 3 mobile, 4 writing pad). Other
    /// names callers use for the same value are listed under it with the same description, so
    /// the licence message shows the same text whichever name ToString picks.
    /// </summary>
    public enum PCUsageType
    {
        /// <summary>
        /// 无限制
        /// </summary>
        [System.ComponentModel.Description("不限制")]
        None = 0,
        /// <summary>
        /// The unset setting; the main form replaces it with ByDevice.
        /// </summary>
        [System.ComponentModel.Description("不限制")] Default = None,
        /// <summary>
        /// 平板小组互动版
        /// </summary>
        [System.ComponentModel.Description("Pad版本")]
        Pad = 1,
        [System.ComponentModel.Description("Pad版本")] WISDOM_CLASSROOM = Pad,
        [System.ComponentModel.Description("Pad版本")] SmartLesson = Pad,
        [System.ComponentModel.Description("Pad版本")] BoardWithResource = Pad,
        [System.ComponentModel.Description("Pad版本")] Mult = Pad,
        [System.ComponentModel.Description("Pad版本")] Teacher = Pad,
        /// <summary>
        /// 答题器
        /// </summary>
        [System.ComponentModel.Description("答题器版本")]
        AnswerAdpater = 2,
        [System.ComponentModel.Description("答题器版本")] Adapter = AnswerAdpater,
        [System.ComponentModel.Description("答题器版本")] CLICKER = AnswerAdpater,
        [System.ComponentModel.Description("答题器版本")] BoardNoResource = AnswerAdpater,
        [System.ComponentModel.Description("答题器版本")] Class = AnswerAdpater,
        [System.ComponentModel.Description("答题器版本")] Mate = AnswerAdpater,
        /// <summary>
        /// 移动学习
        /// </summary>
        [System.ComponentModel.Description("移动版本")]
        Mobile = 3,
        [System.ComponentModel.Description("移动版本")] AllInOne = Mobile,
        [System.ComponentModel.Description("手写板")]
        WritePad = 4,
        [System.ComponentModel.Description("手写板")] WritingPad = WritePad,
        [System.ComponentModel.Description("手写板")] Anno = WritePad,
        /// <summary>
        /// Set by the teacher login when it comes over the WAN; no pad sends it.
        /// </summary>
        [System.ComponentModel.Description("广域网")]
        Single = 5,
        /// <summary>
        /// A student PC; no pad sends it.
        /// </summary>
        [System.ComponentModel.Description("学生端")]
        Student = 6,
        /// <summary>
        /// Chosen by the devices found; what an unset setting becomes at start.
        /// </summary>
        [System.ComponentModel.Description("按设备")]
        ByDevice = 7,
    }
}
