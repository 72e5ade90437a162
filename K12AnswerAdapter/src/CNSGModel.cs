/*
 * Request model for class student data; Cmd 34 equals CMD_ID_CNSG (0x22), the id SendCmdMapper
 * gives outgoing command 0x00.
 */
namespace K12AnswerAdapter
{
    // 请求班级学生信息
    public class CNSGModel : BaseModel
    {
        // 上课器 SN（17byte:[0-16]）
        public string DeviceSN { get; set; }
        // 学号（24byte:[17-40]）
        public string StudentNum { get; set; }

        public CNSGModel()
            : base()
        {
            Cmd = 34;
        }

    }
}
