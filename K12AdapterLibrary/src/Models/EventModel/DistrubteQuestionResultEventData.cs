/*
 * Event-bus payload for the result of a question command: the one-argument constructor marks
 * success and leaves Msg null, while the two-argument constructor marks failure and keeps the
 * error text.
 */
using K12SmartLessonForPad.EventBus;

namespace K12AdapterLibrary.Models.EventModel
{
    public class DistrubteQuestionResultEventData : IEventData
    {
        public DistrubteQuestionResultEventData(int cmd)
        {
            Cmd = cmd;
            IsSuccess = true;
        }

        public DistrubteQuestionResultEventData(int cmd, string msg)
        {
            Cmd = cmd;
            IsSuccess = false;
            Msg = msg;
        }

        public int Cmd { get; set; }

        public bool IsSuccess { get; set; }

        public string Msg { get; set; }
    }
}
