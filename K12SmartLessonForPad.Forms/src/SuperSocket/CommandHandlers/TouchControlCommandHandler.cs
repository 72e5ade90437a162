using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.SuperSocket.CacheManagers;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 触控
    /// </summary>
    public class TouchControlCommandHandler : BaseCommandHandler
    {
        /// <summary>
        /// Command "50".
        /// </summary>
        public TouchControlCommandHandler() : base("50")
        {

        }

        public override void Handle(string json)
        {
            // The payload is published as received, without validation.
            var info = JsonConvert.DeserializeObject<TouchControlInfo>(json);

            EventBusManager.Instance.Publish<TouchControlInfo>(info);
        }
    }
}
