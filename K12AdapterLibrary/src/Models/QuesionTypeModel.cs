/*
 * Describes one question mostly through string fields, covering its numbering, content, scoring,
 * answer and rate, plus a flag for the current question and a list of student answers.
 * SendQuestion can carry a list of these.
 */
using System.Collections.Generic;

namespace K12AdapterLibrary.Models
{
    public class QuesionTypeModel
    {
        public string sNumber { get; set; }
        public string bNumber { get; set; }
        public string bTitle { get; set; }
        public int optionNum { get; set; }
        public string uuid { get; set; }
        public int type { get; set; }
        public string score { get; set; }
        public string body { get; set; }
        public string analysis { get; set; }
        public string answer { get; set; }
        public string rate { get; set; }
        public string missingScore { get; set; }
        public bool isCurrent { get; set; }

        public List<string> stuAnswers { get; set; }

    }
}
