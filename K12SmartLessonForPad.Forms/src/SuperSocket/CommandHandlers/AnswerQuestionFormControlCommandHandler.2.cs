using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using Newtonsoft.Json;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 抢答设置命令处理
    /// </summary>
    public class AnswerQuestionFormControlCommandHandler : BaseCommandHandler
    {
        public AnswerQuestionFormControlCommandHandler(string name) : base(name)
        {

        }

        /// <summary>
        /// The whole packet is parsed as the control info and published unchanged.
        /// </summary>
        protected override void Handle(string json)
        {
            var model = JsonConvert.DeserializeObject<AnswerQuestionControlInfo>(json);
            EventBusManager.Instance.Publish(model);
        }
    }
}
