/*
 * Event data holding a single integer cmd, set by the constructor.
 */
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Models
{
    public class PowerPointViewerEventModel : IEventData
    {
        public PowerPointViewerEventModel(int cmd)
        {
            this.cmd = cmd;
        }
        public int cmd { get; set; }
    }
}
