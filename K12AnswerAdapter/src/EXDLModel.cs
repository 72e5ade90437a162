namespace K12AnswerAdapter
{
    public class EXDLModel : BaseModel
    {
        // -1:随机动作 0：分析题 1：单选题 2：多选题 3：判断题 4：填空题 10：计算题 11：回答题 12：证明题
        public int QuestionType { get; set; }

        public EXDLModel(int questionType)
            : base()
        {
            // Cmd 9 equals CMD_ID_EXDL; questionType takes the codes listed above, -1 included.
            Cmd = 9;
            QuestionType = questionType;
        }
    }
}
