using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models.WritingPad;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 手写板命令处理器
    /// </summary>
    public class WritingPadEndQuestionCommandHandler : BaseCommandHandler
    {
        /// <summary>
        /// Command "64".
        /// </summary>
        public WritingPadEndQuestionCommandHandler() : base("64")
        {

        }

        public override void Handle(string json)
        {
            JObject jo = JsonConvert.DeserializeObject<JObject>(json);
            int end_time = 0;
            // TryParse leaves 0 for non-numeric text, but a missing key still throws from
            // ToString, and nothing here catches it.
            int.TryParse(jo["EndSecond"].ToString(), out end_time);
            int end_answer = 0;
            int.TryParse(jo["EndAnswer"].ToString(), out end_answer);
            EndHandQuestionInfo endHandQuestionInfo = new EndHandQuestionInfo();
            endHandQuestionInfo.EndSecond = end_time;
            // EndHandQuestionInfo is always published first. The answer-end event follows only
            // when EndAnswer is exactly 1.
            EventBusManager.Instance.Publish<EndHandQuestionInfo>(endHandQuestionInfo);
            if (end_answer == 1)
            {
                EventBusManager.Instance.Publish(new WritePadEndQuestionEventModel());
            }
        }
    }
}
