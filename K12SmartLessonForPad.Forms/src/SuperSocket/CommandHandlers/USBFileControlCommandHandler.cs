using K12SmartLessonForPad.Data.Dto.Models.ToolModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.SuperSocket.CacheManagers;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// USB本地文件
    /// </summary>
    public class USBFileControlCommandHandler : BaseCommandHandler
    {
        /// <summary>
        /// Command "58".
        /// </summary>
        public USBFileControlCommandHandler() : base("58")
        {

        }

        public override void Handle(string json)
        {
            // The payload is published as received, without validation.
            var info = JsonConvert.DeserializeObject<UsbFileInfo>(json);

            EventBusManager.Instance.Publish<UsbFileInfo>(info);
        }
    }
}
