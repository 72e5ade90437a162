/*
 * Event-bus payload with a single flag, IsConnect, that reports a device connection change.
 */
using K12SmartLessonForPad.EventBus;

namespace K12AdapterLibrary.Models.EventModel
{
    public class DeviceChangedEventData : IEventData
    {
        public DeviceChangedEventData(bool isConnect)
        {
            IsConnect = isConnect;
        }

        public bool IsConnect { get; set; }
    }
}
