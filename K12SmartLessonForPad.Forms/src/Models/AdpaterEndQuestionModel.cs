using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// 答题器结束题目信息
    /// </summary>
    public class AdpaterEndQuestionModel : IEventData
    {

    }
}
