/*
 * Base-station information reply: Cmd 14 equals CMD_ID_SDBI (0x0E), the id SendCmdMapper assigns
 * to outgoing GTBI (0x0D). The bracketed ranges in the property comments give byte positions,
 * while the properties themselves are typed as strings, ints and arrays. BasePower is text, and a
 * Channel of 0xff means automatic.
 */
namespace K12AnswerAdapter
{
    // 发送基站信息
    public class SDBIModel : BaseModel
    {
        // 基站SN(13byte : [0-12])
        public string BaseSN { get; set; }

        // 基站地址 IEEE 802.15.4(64bit:[13-20])
        public byte[] Address { get; set; }

        // 基站制造日期(9byte : [21-29])
	    public string ProductionDate { get; set; }

        // 基站版本号(8byte : [30-37])
	    public string Version { get; set; }

        // 基站射频信道(0xff:自动 : [38])
	    public int Channel { get; set; }

        // 基站名称(10byte : [39-48])
	    public string BaseName { get; set; }

        // 2013-11-22 基站电量
        // 这个字段记录基站电量，也记录教鞭是否正在充电。
        // 9~0：10格电量。
        // -1：基站电量未知。
        // 情况可以是基站刚启动，没有测量电量过；或者教鞭离线时间太久，基站没有测量电量。
        // -2：基站正在充电。
        public string BasePower { get; set; }

        // 2013-11-27 加入调整基站重复次数字段
        public int RepeatTime { get; set; }

        public SDBIModel()
            : base()
        {
            Cmd = 14;
        }
    }
}
