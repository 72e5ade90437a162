/*
 * Adds no members of its own; it combines ImageOpen's data with IEventData.
 */
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Models
{
    public class AnswerAdpaterCutScreenImageModel: ImageOpen, IEventData
    {
    }
}
