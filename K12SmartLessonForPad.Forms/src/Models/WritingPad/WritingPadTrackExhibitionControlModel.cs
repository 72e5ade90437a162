using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Models.WritingPad
{
    /// <summary>
    /// 控制轨迹播放（暂停、继续播放、倍速）
    /// </summary>
    public class WritingPadTrackExhibitionControlModel : IEventData
    {
        /// <summary>
        /// 0暂停播放  1继续播放
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 倍速范围 0-5
        /// </summary>
        public int speed { get; set; }
    }
}
