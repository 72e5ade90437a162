/*
 * Device info request; Cmd 16 equals CMD_ID_GTSI (0x10).
 */
namespace K12AnswerAdapter
{
    // 请求 IRF 指令器信息
    public class GTSIModel : BaseModel
    {
        public GTSIModel()
            : base()
        {
            Cmd = 16;
        }       
    }

}
