namespace K12SmartLessonForPad.Forms.Models
{
    public class ScreenCaptureControlModel : EventBus.IEventData
    {
        /// <summary>
        /// Flag is a plain int. Storing a Mode needs a cast, for example (int)Mode.EndAndTransmit =
        /// 4, a value the Flag comment does not list.
        /// </summary>
        public enum Mode
        {
            /// <summary>
            /// 非录制状态（录制后，返回学生，再返回非录制状态）
            /// </summary>
            None = 0,
            /// <summary>
            /// 开始录制
            /// </summary>
            Start = 1,
            /// <summary>
            /// 暂停录制
            /// </summary>
            Pause = 2,
            /// <summary>
            /// 结束录制（不发送到平台）
            /// </summary>
            End = 3,
            /// <summary>
            /// 结束录制（发送到平台）
            /// </summary>
            EndAndTransmit = 4
        }
        /// <summary>
        /// 0، 表示未开始。1، 表示开始。
        /// 2، 表示暂停 。 3، 表示完成。
        /// </summary>
        public int Flag { get; set; }
    }
    public class ScreenCaptureDownloadModel
    {
        /// <summary>
        /// 屏幕录制下载地址
        /// </summary>
        public string Url { get; set; }
    }
    /// <summary>
    /// 检测是否支持声音录制
    /// </summary>
    public class ScreenCaptureSupportAudioModel
    {
        /// <summary>
        /// Nullable, so there are three states: true, false and unset.
        /// </summary>
        public bool? IsSupportAudio { get; set; }
    }

    public class ScreenCaptureErrorModel
    {
        /// <summary>
        /// 0、表示未开始。1、表示开始。
        /// 2、表示暂停 。 3、表示完成。
        /// </summary>
        public int Flag { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
