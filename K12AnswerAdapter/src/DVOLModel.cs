/*
 * Battery-check result model; Cmd 48 equals CMD_ID_DVOL (0x30).
 */
namespace K12AnswerAdapter
{
    // 上课器电量检测结果
    public class DVOLModel : BaseModel
    {
        public DVOLModel()
            : base()
        {
            Cmd = 48;
        }
    }
}
