/*
 * Deserializes the whole command "42" message as AnswerQuestionControlInfo, without a cmd
 * envelope, and publishes it on the event bus unchanged.
 */
using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using K12SmartLessonForPad.EventBus;
using Newtonsoft.Json;
namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class AnswerQuestionFormControlCommandHandler : BaseCommandHandler
    {
        public AnswerQuestionFormControlCommandHandler()
            : base("42")
        {
        }
        public override void Handle(string json)
        {
            AnswerQuestionControlInfo item = JsonConvert.DeserializeObject<AnswerQuestionControlInfo>(json);
            EventBusManager.Instance.Publish(item);
        }
    }
}
