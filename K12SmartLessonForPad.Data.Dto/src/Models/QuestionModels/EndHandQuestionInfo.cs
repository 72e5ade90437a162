using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models.QuestionModels
{
    /// <summary>
    /// The teacher ended answering; EndSecond is the countdown before the screens lock.
    /// </summary>
    public class EndHandQuestionInfo : IEventData
    {
        public int EndSecond { get; set; }

        public string ID { get; set; }
    }
}
