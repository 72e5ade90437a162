/*
 * Subjective-grading result model with Cmd 8, equal to CMD_ID_SDCM. ToString builds a one-line log
 * entry listing the sender's MacAddress as space-separated hex, the student number, the question
 * number and the result.
 */
using System.Text;

namespace K12AnswerAdapter
{
    // 提交主观题批改结果
    public class SDCMModel : BaseModel
    {       
        // 批改学号
        public string StudentNum { get; set; }

        // 题目序号
        public int QuestionNo { get; set; }

        // 批改结果
        public string CorrectResult { get; set; }

        public SDCMModel()
            : base()
        {
            Cmd = 8;
        }

        public override string ToString()
        {
            StringBuilder sBuilder = new StringBuilder("[提交讲题]");
            // MacAddress comes from BaseModel; a null value prints as empty because
            // ByteConvertToHexStr returns an empty string.
            sBuilder.Append("-[IP:" + Common.ByteConvertToHexStr(MacAddress, ' ') + "]");
            sBuilder.Append("-[批改学号:" + StudentNum + "]");
            sBuilder.Append(string.Format("-[题目编号:{0}]", QuestionNo));
            sBuilder.Append("-[结果:" + CorrectResult + "]");
            return sBuilder.ToString();            
        }
    }
}
