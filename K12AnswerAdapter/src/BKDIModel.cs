/*
 * Model for binding a base station: Cmd 25 equals CMD_ID_BKDI (0x19), and the constructor stores
 * address, name and channel exactly as passed, with no checks.
 */
namespace K12AnswerAdapter
{
    // 绑定基站
    public class BKDIModel : BaseModel
    {
        // 基站设备地址
        public byte[] BaseAddress { get; set; }
        // 基站名称
        public string BaseName { get; set; }
        // 基站频道
        public int Channel { get; set; }

        public BKDIModel(byte[] baseAdderss, string baseName, int channel)
             : base()
        {
            Cmd = 25;
            BaseAddress = baseAdderss;
            BaseName = baseName;
            Channel = channel;
        }
    }
}
