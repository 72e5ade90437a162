/*
 * Write-machine-code model; Cmd 37 equals CMD_ID_WCMD (0x25).
 */
namespace K12AnswerAdapter
{
    // 写入机器码
    public class WCMDModel : BaseModel
    {
        public WCMDModel()
            : base()
        {
            Cmd = 37;
        }
    }
}
