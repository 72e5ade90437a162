using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// 答题器---截屏需要显示的模型
    /// </summary>
    public class AnswerAdpaterCutScreenImageModel:ImageOpen,IEventData
    {

    }
}
