/*
 * Event-bus payload carrying a device's MAC address bytes exactly as the constructor receives
 * them.
 */
using K12SmartLessonForPad.EventBus;

namespace K12AdapterLibrary.Models.EventModel
{
    public class WakeupEventData : IEventData
    {
        public WakeupEventData(byte[] macAddress)
        {
            MacAddress = macAddress;
        }

        public byte[] MacAddress { get; set; }
    }
}
