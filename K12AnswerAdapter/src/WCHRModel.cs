/*
 * Write-data model; Cmd 38 equals CMD_ID_WCHR (0x26).
 */
namespace K12AnswerAdapter
{
    // 写入数据
    public class WCHRModel : BaseModel
    {
        // 数据序号
        public int DataId { get; set; }

        public WCHRModel()
            : base()
        {
            Cmd = 38;
        }
    }
}
