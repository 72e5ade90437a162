/*
 * The request that K12AdapterQuestionSender acts on, where cmd selects the command. That sender
 * reads only cmd, name, course, mark and questions; it does not read the remaining fields.
 */
using System.Collections.Generic;

namespace K12AdapterLibrary.Models
{
    public class SendQuestion
    {
        public int cmd { get; set; }

        public string name { get; set; }

        public int course { get; set; }

        public int mark { get; set; }

        public int cType { get; set; }

        public int showTip { get; set; }

        public Question[] questions { get; set; }

        public bool IsSubjectiveScore { get; set; }
        public List<QuesionTypeModel> quesionTypeModels { get; set; }


        public int module_id { get; set; }
        public string title { get; set; }
        public string fileName { get; set; }
        public string url { get; set; }
        public string version { get; set; }
    }
}
