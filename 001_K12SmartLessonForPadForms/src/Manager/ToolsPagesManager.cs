using K12AdapterLibrary.Models.EventModel;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.ToolModels;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// 工具页面管理: the classroom tools the pads drive (random pick, USB disk, rush to answer,
    /// touch control, laser pointer, timer, clicker wake-up). MainForm creates it and subscribes
    /// it to these events; until the tools' screens are joined here each event is taken and
    /// handed back unchanged.
    /// </summary>
    public class ToolsPagesManager : IEventHandler<RandomAnwserInfo>, IEventHandler<FlashDiskInfo>, IEventHandler<FlashDiskShare>,
        IEventHandler<RushToAnswerInfo>, IEventHandler<TouchControlInfo>, IEventHandler<ExhibitionLiveInfo>, IEventHandler<TimerControlInfo>,
        IEventHandler<WakeupEventData>
    {
        public RandomAnwserInfo EventHandle(RandomAnwserInfo evt)
        {
            return evt;
        }

        public FlashDiskInfo EventHandle(FlashDiskInfo evt)
        {
            return evt;
        }

        public FlashDiskShare EventHandle(FlashDiskShare evt)
        {
            return evt;
        }

        public RushToAnswerInfo EventHandle(RushToAnswerInfo evt)
        {
            return evt;
        }

        public TouchControlInfo EventHandle(TouchControlInfo evt)
        {
            return evt;
        }

        public ExhibitionLiveInfo EventHandle(ExhibitionLiveInfo evt)
        {
            return evt;
        }

        public TimerControlInfo EventHandle(TimerControlInfo evt)
        {
            return evt;
        }

        public WakeupEventData EventHandle(WakeupEventData evt)
        {
            return evt;
        }
    }
}
