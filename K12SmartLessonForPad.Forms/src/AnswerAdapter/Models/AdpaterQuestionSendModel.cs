/*
 * Declares an empty event-bus payload type; publishing an instance signals an event without
 * carrying any data.
 */
using K12AdapterLibrary.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models.CloudClassroom;
using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using K12AdapterLibrary.AnswerAdapter;

namespace K12SmartLessonForPad.Forms.AnswerAdapter.Models
{
    public class AdpaterQuestionSendModel : IEventData
    {

    }
}
