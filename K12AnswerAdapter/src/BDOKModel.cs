/*
 * Bind-confirmation model whose Cmd 36 equals CMD_ID_BDOK (0x24).
 */
namespace K12AnswerAdapter
{
    // 绑定确认
    public class BDOKModel : BaseModel
    {
        public BDOKModel()
            : base()
        {
            Cmd = 36;
        }
    }
}
