/*
 * Model for showing one character on the device; Cmd 12 equals CMD_ID_DLHZ (0x0C).
 */
namespace K12AnswerAdapter
{
    // 控制指令器单个汉字
    public class DLHZModel : BaseModel
    {
        // 显示的文字
        public string Character { get; set; }

        public DLHZModel(string character)
            : base()
        {
            Cmd = 12;
            Character = character;
        }
    }
}
