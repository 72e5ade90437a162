using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Instantaneous;
using Newtonsoft.Json;
using SuperSocket.SocketBase;
using System;
using System.Threading.Tasks;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class PowerPointCommandHandler : BaseCommandHandler
    {
        public PowerPointCommandHandler() : base("24")
        {
        }

        public override void Handle(string json)
        {
           // Handle returns at once. Deserializing and publishing run on a pool thread, so they
           // are not ordered against later commands.
           Task.Factory.StartNew(()=> 
            {
                var powerPointInfo = JsonConvert.DeserializeObject<PowerPointControlInfo>(json);
                // With software type 4 the event is published without a callback. Any other value
                // attaches CallBack.
                if (GlobalConfigConstant.PowerPointSoftWare == 4)
                {
                    EventBusManager.Instance.Publish(powerPointInfo);
                }
                else
                {
                    EventBusManager.Instance.Publish(powerPointInfo, CallBack);
                }
            });
        }

        private void CallBack(PowerPointControlInfo powerPointInfo, bool result, Exception arg3)
        {
            if (result)
            {
            }
        }
    }
}
