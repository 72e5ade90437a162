namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// 音视频操作命令.
    /// The pad's "Flag" of the media command; the handler's names are listed with each value.
    /// </summary>
    public enum MediaActionCommand
    {
        /// <summary>
        /// 播放.
        /// </summary>
        Play = 1,
        Open = Play,

        /// <summary>
        /// 停止.
        /// </summary>
        Stop = 2,
        Close = Stop,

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
        SetLocate = Locate,

        /// <summary>
        /// 音量.
        /// </summary>
        Volume = 6,
        SetVolume = Volume,

        /// <summary>
        /// 显示.
        /// </summary>
        Display = 7,
        SetDisplay = Display
    }
}
