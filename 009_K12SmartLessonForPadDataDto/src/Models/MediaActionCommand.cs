namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// 音视频操作命令.
    /// </summary>
    public enum MediaActionCommand
    {
        /// <summary>
        /// 播放.
        /// </summary>
        Play = 1,

        /// <summary>
        /// 停止.
        /// </summary>
        Stop = 2,

        /// <summary>
        /// 暂停.
        /// </summary>
        Pause = 3,

        /// <summary>
        /// 恢复.
        /// </summary>
        Restore = 4,

        /// <summary>
        /// 定位.
        /// </summary>
        Locate = 5,

        /// <summary>
        /// 音量.
        /// </summary>
        Volume = 6,

        /// <summary>
        /// 显示.
        /// </summary>
        Display = 7
    }
}
