/*
 * Class-device info request; Cmd 21 equals CMD_ID_GTUI (0x15).
 */
namespace K12AnswerAdapter
{
    // 请求上课器信息
    public class GTUIModel : BaseModel
    {
        public GTUIModel()
            : base()
        {
            Cmd = 21;
        }      
    }

}
