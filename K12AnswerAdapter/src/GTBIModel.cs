/*
 * Base-station info request; Cmd 13 equals CMD_ID_GTBI (0x0D).
 */
namespace K12AnswerAdapter
{
    // 请求基站信息
    public class GTBIModel : BaseModel
    {
        public GTBIModel()
            : base()
        {
            Cmd = 13;
        }       
    }
}
