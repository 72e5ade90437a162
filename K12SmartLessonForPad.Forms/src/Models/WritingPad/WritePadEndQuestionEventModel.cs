/*
 * Event data with no members; its type alone is the message.
 */
using K12SmartLessonForPad.EventBus;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Models.WritingPad
{
    public class WritePadEndQuestionEventModel:IEventData
    {
    }
}
