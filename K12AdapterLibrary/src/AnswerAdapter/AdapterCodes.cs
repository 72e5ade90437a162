using K12AnswerAdapter;

namespace K12AdapterLibrary.AnswerAdapter
{
    /// <summary>
    /// Command ids of the frames the base station sends back (values as in ConstantManager; 38 is
    /// the clickers' heartbeat).
    /// </summary>
    public enum CMDCode : byte
    {
        SDWK = ConstantManager.CMD_ID_SDWK,
        SDGD = ConstantManager.CMD_ID_SDGD,
        SDCM = ConstantManager.CMD_ID_SDCM,
        SDEX = ConstantManager.CMD_ID_SDEX,
        STNO = ConstantManager.CMD_ID_STNO,
        DLHZ = ConstantManager.CMD_ID_DLHZ,
        SDBI = ConstantManager.CMD_ID_SDBI,
        CNSG = ConstantManager.CMD_ID_CNSG,
        CSRS = ConstantManager.CMD_ID_CSRS,
        BDOK = ConstantManager.CMD_ID_BDOK,
        WCMD = ConstantManager.CMD_ID_WCMD,
        HEBA = 38,
        DVOL = ConstantManager.CMD_ID_DVOL,
    }

    /// <summary>
    /// The pad's sub-commands of "61" (data.cmd): 0 to 3 send a question, 4 and 5 clear or echo
    /// the round, 6 ends the question.
    /// </summary>
    public static class SendCmd
    {
        public const int CMD_EXDL_CHOICE = 0;
        public const int CMD_EXDL_JUDGE = 1;
        public const int CMD_WKDL = 2;
        public const int CMD_GDDL = 3;
        public const int CMD_CLWK = 4;
        public const int CMD_RCGD = 5;
        public const int CMD_HOME = 6;
    }

    /// <summary>
    /// Single-question mode kept with the current question.
    /// </summary>
    public enum DLMode
    {
        XUANZE,
        PANDUAN,
    }

    /// <summary>
    /// Course numbers of the questions the pads send; Technology is the last listed one.
    /// </summary>
    public enum QuestionCourse
    {
        Math = 1,
        Chinese,
        English,
        Physics,
        Chemistry,
        Biology,
        Geography,
        Politics,
        History,
        Technology,
    }

    /// <summary>
    /// Course numbers the clickers show.
    /// </summary>
    public enum CourseType
    {
        Math = 1,
        Chinese,
        Geography,
        Politics,
        History,
        Other,
    }
}
