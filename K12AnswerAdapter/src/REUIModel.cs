/*
 * Class-device information reply; Cmd 22 equals CMD_ID_REUI (0x16), which SendCmdMapper assigns to
 * outgoing GTUI (0x15).
 */
namespace K12AnswerAdapter
{
    // 返回上课器信息
    public class REUIModel : BaseModel
    {
        // 学号(24byte:[0-23])
        public string StudentNum { get; set; }
        // 卡号(16byte:[24-39])
        public string StudentCardId { get; set; }
        // 姓名(24byte:[40-63])
        public string StudentName { get; set; }

        public REUIModel()
            : base()
        {
            Cmd = 22;
        }
    }
}
