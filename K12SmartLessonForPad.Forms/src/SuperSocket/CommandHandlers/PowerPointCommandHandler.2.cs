using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Instantaneous;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// Forwards slide-control commands from a tablet to event bus subscribers.
    /// </summary>
    public class PowerPointCommandHandler : BaseCommandHandler
    {
        public PowerPointCommandHandler(string name)
            : base(name)
        {
        }

        protected override void Handle(string json)
        {
            // Deserializing and publishing run on a thread-pool task, so Handle returns at once
            // and exceptions thrown here stay inside the task.
            Task.Factory.StartNew(() =>
            {
                var powerPointInfo = JsonConvert.DeserializeObject<PowerPointControlInfo>(json);

                // A setting of 4 publishes without a callback; any other value publishes with
                // CallBack attached.
                if (GlobalConfigConstant.PowerPointSoftWare == 4)
                {
                    EventBusManager.Instance.Publish(powerPointInfo);
                }
                else
                {
                    //等待控制PPT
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
