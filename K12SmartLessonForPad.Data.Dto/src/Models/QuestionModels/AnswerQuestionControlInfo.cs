using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models.QuestionModels
{
    /// <summary>
    /// Opens or closes the answer windows (command "42"). FormType 0 is the main window, 1 the
    /// summary, 2 the window of the class named by ClassKey.
    /// </summary>
    public class AnswerQuestionControlInfo : IEventData
    {
        /// <summary>
        /// Numbered like the other open/close commands of the pads (ExhibitionControlTypes, SWFType).
        /// </summary>
        public enum ControlType
        {
            Open = 1,
            Close = 2
        }

        public ControlType Type { get; set; }

        public int FormType { get; set; }

        public string ClassKey { get; set; }
    }
}
