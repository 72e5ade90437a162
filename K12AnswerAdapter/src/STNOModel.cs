/*
 * Assigns a student to a device: Cmd 11 equals CMD_ID_STNO (0x0B), and the constructor stores
 * number, card id and name unchanged, nulls included.
 */
namespace K12AnswerAdapter
{
    // 发送 IRF 指令器归属学生信息
    public class STNOModel : BaseModel
    {
        // 学号
        public string StudentNum { get; set; }
        // 卡号
        public string StudentCardId { get; set; }
        // 姓名
        public string StudentName { get; set; }

        public STNOModel(string studentNum, string studentCardId, string studentName)
            : base()
        {
            Cmd = 11;
            StudentNum = studentNum;
            StudentCardId = studentCardId;
            StudentName = studentName;
        }
    }
}
