/*
 * Class-student-record model: Cmd 35 equals CMD_ID_CSRS (0x23); its base-station and sign-status
 * properties start unset and are filled by callers.
 */
namespace K12AnswerAdapter
{
    // 班级学生记录
    public class CSRSModel : BaseModel
    {
        // 基站设备地址
        public byte[] BaseAddress { get; set; }
        // 基站名称
        public string BaseName { get; set; }
        // 基站频道
        public int Channel { get; set; }
        // 报到状态 0：正常，1：报到未交重补，2：报到已交重补
	    public int SignStatus { get; set; }

        public CSRSModel()
            : base()
        {
            Cmd = 35;
        }


    }
}
