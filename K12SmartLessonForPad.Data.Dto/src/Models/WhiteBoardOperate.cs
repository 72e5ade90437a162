using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// A white-board command from the pad: cmd 0 open/close, 1 zoom, 2 draw, 3 show/hide.
    /// </summary>
    public class WhiteBoardOperate : IEventData
    {
        public int cmd { get; set; }
        public ImageOpen ImageOpenModel { get; set; }
        public ImageZoom ImageZoomModel { get; set; }
        public ImageDraw ImageDrawModel { get; set; }
        public ImageDisplay ImageDisplayModel { get; set; }
    }
}
