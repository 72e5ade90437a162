using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// PowerPointViewer相关事件
    /// </summary>
    public class PowerPointViewerEventModel : IEventData
    {
        /// <summary>
        /// PptCmd相关
        /// </summary>
        /// <param name="cmd"></param>
        public PowerPointViewerEventModel(int cmd)
        {
            this.cmd = cmd;
        }

        /// <summary>
        /// cmd is a raw integer. Its meaning is agreed between sender and handler, not defined
        /// here.
        /// </summary>
        public int cmd { get; set; }
    }

    /// <summary>
    /// PowerPointViewer截屏
    /// </summary>
    public class PowerPointViewerScreenPagedEventModel : IEventData
    {

    }
    /// <summary>
    /// PPT幻灯片切换
    /// </summary>
    public class PowerPointScreenPagedEventModel : IEventData
    {
        /// <summary>
        /// The page and the file travel together, so a handler can tell which deck a page change
        /// belongs to.
        /// </summary>
        public PowerPointScreenPagedEventModel(int page,string fileName)
        {
            Page = page;
            FileName = fileName;
        }

        public int Page { get; set; }

        public string FileName { get; set; }


    }

    /// <summary>
    /// PPT幻灯片End事件
    /// </summary>
    public class PowerPointScreenClosedEventModel : IEventData
    {
       
    }
}
