/*
 * Answer-submission model with Cmd 10, equal to CMD_ID_SDEX (0x0A). Its ToString logs the
 * MacAddress as hex and the Answer, leaving Result out.
 */
using System.Text;

namespace K12AnswerAdapter
{
    // 提交答题结果
    public class SDEXModel : BaseModel
    {
        // 答案
        public string Answer { get; set; }

        // 0:对，1:错
        public byte Result { get; set; }

        public SDEXModel()
            : base()
        {
            Cmd = 10;
        }

        public override string ToString()
        {
            StringBuilder sBuilder = new StringBuilder("[提交答题]");
            sBuilder.Append("-[IP:" + Common.ByteConvertToHexStr(MacAddress, ' ') + "]");
            sBuilder.Append("-[结果:" + Answer + "]");
            return sBuilder.ToString();
        }
    }
}
