using Newtonsoft.Json;
using K12SmartLessonForPad.Data.Dto.Models.ToolModels;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class USBFileControlCommandHandler : BaseCommandHandler
    {
        public USBFileControlCommandHandler(string name)
            : base(name)
        {
        }

        protected override void Handle(string json)
        {
            // Published as deserialized, with no null check, for USB file subscribers.
            var info = JsonConvert.DeserializeObject<UsbFileInfo>(json);
            EventBusManager.Instance.Publish(info);
        }
    }
}
