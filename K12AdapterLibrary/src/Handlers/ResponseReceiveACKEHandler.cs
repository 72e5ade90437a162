/*
 * Handles ACKE responses, acting only on command code 14 and ignoring every other code.
 */
using K12AdapterLibrary.DataCache;
using K12SmartLessonForPad.EventBus;
using K12AdapterLibrary.Models.EventModel;
using K12AnswerAdapter;

namespace K12AdapterLibrary.Handlers
{
    public class ResponseReceiveACKEHandler
    {
        public void Entry(BaseModel model)
        {
            if (model.Cmd == 14)
            {
                BaseDisconnect(model);
            }
        }

        /// <summary>
        /// 基站断开连接
        /// </summary>
        /// <param name="model"></param>
        private void BaseDisconnect(BaseModel model)
        {
            // Uses the same IsConnect guard as the device-removed path, so whichever runs first
            // publishes and the other finds the flag already false.
            if (DeviceInfo.IsConnect)
            {

                DeviceInfo.IsConnect = false;
                EventBusManager.Instance.Publish(new DeviceChangedEventData(DeviceInfo.IsConnect));
            }
        }
    }
}
