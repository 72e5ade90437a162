/*
 * Base-station discovery model; Cmd 24 equals CMD_ID_FDBI (0x18).
 */
namespace K12AnswerAdapter
{
    // 发现基站
    public class FDBIModel : BaseModel
    {
        public FDBIModel()
            : base()
        {
            Cmd = 24;
        }
    }
}
