/*
 * Reads the outer cmd of a JSON message. When it is 1, it deserializes the message again with a
 * PadActivateModel payload and publishes that payload on the event bus. Other cmd values are
 * ignored.
 */
using Newtonsoft.Json;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 激活命令处理程序
    /// </summary>
    public class ActivateCommandHandler : BaseCommandHandler
    {

        public ActivateCommandHandler(string name):base(name)
        {
        }

        protected override void Handle(string json)
        {

            var basicModel =JsonConvert.DeserializeObject<PadBasicModel>(json);
            switch (basicModel.cmd)
            {
                //取码操作
                case 1:
                    // The first parse only reads cmd. This second parse binds data to the
                    // activation model.
                    var getCodemodel = JsonConvert.DeserializeObject<PadBasicModel<PadActivateModel>>(json);
				   
				    EventBusManager.Instance.Publish<PadActivateModel>(getCodemodel.data);
				    
                    break;
            }

        }
    }
}
