/*
 * The question set cached as current, with its work name, mode, course code and name. The
 * constructor creates an empty list so callers can add to it at once.
 */
using System.Collections.Generic;

namespace K12AdapterLibrary.Models
{
    public class QuestionInfo
    {
        public QuestionInfo()
        {
            QuestionList = new List<Question>();
        }

        public string WorkName { get; set; }

        public List<Question> QuestionList { get; set; }

        public int Mode { get; set; }

        public int Course { get; set; }

        public string CourseName { get; set; }
    }
}
