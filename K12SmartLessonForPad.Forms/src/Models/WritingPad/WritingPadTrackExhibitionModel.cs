using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Models.WritingPad
{
    /// <summary>
    /// 大屏幕轨迹回放标志位
    /// </summary>
    public class WritingPadTrackExhibitionModel : IEventData
    {
        /// <summary>
        /// 轨迹回放开始 结束
        /// </summary>
        public bool isStart { get; set; }
        /// <summary>
        /// 轨迹回放时，大屏幕显示的文件全名称
        /// </summary>
        public string fileName { get; set; }
    }
}
