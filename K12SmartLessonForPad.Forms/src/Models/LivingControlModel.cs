/*
 * Event data for live-stream control. It holds three single settable values: a start/stop flag, a
 * kid for the multi-screen case, and a multi-screen start status.
 */
using K12SmartLessonForPad.EventBus;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// 直播控制 此处不要使用枚举，因为没有转换字符穿到pad类型
    /// </summary>
    public class LivingControlModel : IEventData
    {
        /// <summary>
        /// 开始直播或者停止直播 默认停止
        /// </summary>
        public bool Start { get; set; }
    }

    public class MultiScreenLivingControlModel : IEventData
    {
        public string Kid { get; set; }
    }

    public class MultiScreenLivingStatusControlModel : IEventData
    {
        public bool StartStatus { get; set; }
    }
}
