using K12SmartLessonForPad.Data.Dto.Models.ToolModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.SuperSocket.CacheManagers;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 计时器
    /// </summary>
    public class TimerControlCommandHandler : BaseCommandHandler
    {
        /// <summary>
        /// The command name comes from K12CommandName.TIMER_CONTROL.
        /// </summary>
        public TimerControlCommandHandler() : base(K12CommandName.TIMER_CONTROL)
        {

        }

        public override void Handle(string json)
        {
            // The payload is published as received, without validation.
            var info = JsonConvert.DeserializeObject<TimerControlInfo>(json);

            EventBusManager.Instance.Publish<TimerControlInfo>(info);
        }
    }
}
