using System.Collections.Generic;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models.QuestionModels
{
    /// <summary>
    /// A student's answers to a question as the pad submits them (command "41"); the writing pads
    /// and the clickers build the same body.
    /// </summary>
    public class StudentHandJsonInfo : IEventData
    {
        public string kid { get; set; }

        public string sNumber { get; set; }

        public string oNumber { get; set; }

        /// <summary>
        /// The uploaded zip of the student's work; url is built from it.
        /// </summary>
        public string zipPackageName { get; set; }

        public string url { get; set; }

        public string version { get; set; }

        public List<HandAnswerJsonInfo> answer { get; set; } = new List<HandAnswerJsonInfo>();
    }
}
