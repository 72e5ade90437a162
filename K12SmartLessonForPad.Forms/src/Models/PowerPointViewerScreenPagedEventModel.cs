/*
 * Event data for slide viewing. It has two member-less signal types, and
 * PowerPointScreenPagedEventModel carries a page number and file name set by its constructor.
 */
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Models
{
    public class PowerPointViewerScreenPagedEventModel : IEventData
    {
    }

    public class PowerPointScreenPagedEventModel : IEventData
    {
        public PowerPointScreenPagedEventModel(int page, string fileName)
        {
            Page = page;
            FileName = fileName;
        }

        public int Page { get; set; }

        public string FileName { get; set; }
    }

    public class PowerPointScreenClosedEventModel : IEventData
    {

    }
}
