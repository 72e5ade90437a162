namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// Mouse event codes; the numbers are the values exchanged, so keep them fixed.
    /// </summary>
    public enum ClickType
    {
        /// <summary>
        /// 移动
        /// </summary>
        Move = 0,

        /// <summary>
        /// 鼠标左键点击
        /// </summary>
        LeftDown = 1,

        /// <summary>
        /// 鼠标左键释放
        /// </summary>
        LeftUp = 2,

        /// <summary>
        /// 鼠标右键击
        /// </summary>
        RightDown = 3,

        /// <summary>
        /// 鼠标右键释放
        /// </summary>
        RightUp = 4,

        /// <summary>
        /// 鼠标左键双击
        /// </summary>
        LeftDouble = 5,

        /// <summary>
        /// 鼠标滚动
        /// </summary>
        Wheel = 6,
    }
}
