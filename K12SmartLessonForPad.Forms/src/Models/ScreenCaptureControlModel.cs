using K12SmartLessonForPad.EventBus;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Models
{
    public class ScreenCaptureControlModel : IEventData
    {
        public enum Mode
        {
            None = 0,
            /// <summary>
            /// 开始
            /// </summary>
            Start = 1,
            /// <summary>
            /// 暂停
            /// </summary>
            Pause = 2,
            /// <summary>
            /// 结束
            /// </summary>
            End = 3,
            /// <summary>
            /// 结束并传输
            /// </summary>
            EndAndTransmit = 4,
            
        }

        /// <summary>
        /// Flag is an int, not Mode, so any integer is accepted. Mode names the values 0 to 4.
        /// </summary>
        public int Flag { get; set; }
    }

    public class ScreenCaptureDownloadModel
    {
        public string Url { get; set; }
    }

    /// <summary>
    /// 是否支持录制声音
    /// </summary>
    public class ScreenCaptureSupportAudioModel
    {
        /// <summary>
        /// Nullable, so besides true and false it can be null, which is the default.
        /// </summary>
        public bool? IsSupportAudio { get; set; }
    }

    /// <summary>
    /// Here Flag counts phases from 0 for start. Mode numbers Start as 1.
    /// </summary>
    public class ScreenCaptureErrorModel
    {
        /// <summary>
        /// 阶段 0 开始 1 暂停 2 结束
        /// </summary>
        public int Flag { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
