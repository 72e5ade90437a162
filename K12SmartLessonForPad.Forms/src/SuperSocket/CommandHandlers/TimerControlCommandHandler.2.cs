using Newtonsoft.Json;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.ToolModels;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 计时器控制处理命令
    /// </summary>
    public class TimerControlCommandHandler : BaseCommandHandler
    {
        public TimerControlCommandHandler(string name)
            : base(name)
        {
        }

        protected override void Handle(string json)
        {
            // Published as deserialized, with no null check, for the timer subscribers.
            var info = JsonConvert.DeserializeObject<TimerControlInfo>(json);
            EventBusManager.Instance.Publish(info);
        }
    }
}
