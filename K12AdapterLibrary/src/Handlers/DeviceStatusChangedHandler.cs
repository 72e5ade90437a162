/*
 * Reacts to base-station arrival and removal; every other status is ignored.
 */
using K12AdapterLibrary.AnswerAdapter;
using K12AdapterLibrary.DataCache;
using K12SmartLessonForPad.EventBus;
using K12AdapterLibrary.Models.EventModel;
using K12AnswerAdapter;

namespace K12AdapterLibrary.Handlers
{
    public class DeviceStatusChangedHandler
    {
        public void Handle(BaseStatus status)
        {
            switch (status)
            {
                case BaseStatus.BASE_STATUS_ARRIVED:
                    //基站连回来
                    BulidCmdStatus rsStatus;
                    // On arrival a GTBI command is built and sent; if building failed, Send
                    // returns an error message, which is discarded here.
                    byte[] Commond = BulidCommond.Bulid_CMD_GTBI(out rsStatus);
                    K12DeviceManager.Instance.Send(rsStatus, Commond);
                    break;
                case BaseStatus.BASE_STATUS_REMOVED:
                    // IsConnect is shared with the ACKE handler, so only the first path to see the
                    // disconnect publishes the event.
                    if (DeviceInfo.IsConnect)//设备断开，只广播一遍
                    {
                        DeviceInfo.IsConnect = false;
                        EventBusManager.Instance.Publish(new DeviceChangedEventData(DeviceInfo.IsConnect));
                    }
                    break;
            }
        }
    }
}
