/*
 * Device information reply; Cmd 17 equals CMD_ID_RESI (0x11), the id SendCmdMapper assigns to
 * outgoing GTSI (0x10).
 */
namespace K12AnswerAdapter
{
    // 返回指令器信息
    public class RESIModel : BaseModel
    {
        // 指令器 SN (19byte:[0-18])
        public string DeviceSN { get; set; }
        // 指令器地址 IEEE 802.15.4 (64bit:[19-26])
        public byte[] Address { get; set; }
        // 指令器制造日期(9byte:[27-35])
        public string ProductionDate { get; set; }     

        public RESIModel()
            : base()
        {
            Cmd = 17;
        }
    }   

}
