/*
 * Shared protocol constants: the HID vendor and product ids, one-byte command ids, error codes,
 * encoding names and the broadcast address. Each model class sets Cmd to the decimal form of its
 * id, e.g. BDOKModel's 36 is CMD_ID_BDOK 0x24. CommandManager reads the id from frame byte 9. The
 * VID/PID values match the lowercase text DeviceChangeNotifier searches for in device names.
 */
namespace K12AnswerAdapter
{
    /// <summary>
    /// Baddress is compared with frame bytes 2–7 to choose the repeated broadcast path in
    /// CommandManager.SendCommand. The CMD_ID values feed SendCmdMapper, which has no case for
    /// several of them, such as 0x08, 0x0A and 0x18.
    /// </summary>
    public class ConstantManager
    {
        // 设备VID
        public const int USB_VENDOR_ID = 0x0483;
        // 设备PID
        public const int USB_PRODUCT_ID = 0x5750;
        // 设备偏好接口
        public const int PREFERRED_INTERFACE = 256;

        // 基站响应
        public const byte CMD_ID_ACKO = 0xFF;
        // 基站响应错误
        public const byte CMD_ID_ACKE = 0xFE;
        // 匹配指令器
        public const byte CMD_ID_SIGN = 0x00;
        // 发送题目轮次
        public const byte CMD_ID_WKDL = 0x01;
        // 清空题目轮次
        public const byte CMD_ID_CLWK = 0x02;
        // 设定题目轮次
        public const byte CMD_ID_SDWK = 0x03;
        // 发送单题
        public const byte CMD_ID_GDDL = 0x04;
        // 回显答题结果
        public const byte CMD_ID_RCGD = 0x05;
        // 设定指制器倒计时
        public const byte CMD_ID_SDGD = 0x06;
        // 指令器连接
        public const byte CMD_ID_CMDL = 0x07;
        // 设定批改密钥
        public const byte CMD_ID_SDCM = 0x08;
        // 执行当前题动作
        public const byte CMD_ID_EXDL = 0x09;
        // 设定标准答案
        public const byte CMD_ID_SDEX = 0x0A;
        // 归属学生学号
        public const byte CMD_ID_STNO = 0x0B;
        // 发送单个汉字
        public const byte CMD_ID_DLHZ = 0x0C;
        // 获取基站信息
        public const byte CMD_ID_GTBI = 0x0D;
        // 设置基站信息
        public const byte CMD_ID_SDBI = 0x0E;
        // 设置基站通道
        public const byte CMD_ID_STBC = 0x0F;
        // 获取指令器信息
        public const byte CMD_ID_GTSI = 0x10;
        // 响应指令器信息
        public const byte CMD_ID_RESI = 0x11;
        // 设置Home功能
        public const byte CMD_ID_HOME = 0x12;
        // 获取上课器信息
        public const byte CMD_ID_GTUI = 0x15;
        // 响应上课器信息
        public const byte CMD_ID_REUI = 0x16;
        // 设置上课器信息
        public const byte CMD_ID_STDI = 0x17;
        // 搜索基站
        public const byte CMD_ID_FDBI = 0x18;
        // 绑定基站
        public const byte CMD_ID_BKDI = 0x19;
        // 设备使用详细
        public const byte CMD_ID_STBI = 0x20;
        // 指令器断电
        public const byte CMD_ID_SIGC = 0x21;
        // 手动发送学生列表
        public const byte CMD_ID_CNSG = 0x22;
        // 班级学生记录
        public const byte CMD_ID_CSRS = 0x23;
        // 绑定确认
        public const byte CMD_ID_BDOK = 0x24;
        // 写机器码
        public const byte CMD_ID_WCMD = 0x25;
        // 写数据
        public const byte CMD_ID_WCHR = 0x26;
        // 手动发送教师列表
        public const byte CMD_ID_RSCM = 0x29;
        // 电量检测
        public const byte CMD_ID_DVOL = 0x30;

        // 复位状态
        public const byte ERR_CODE_EEROM = 0x01;
        // 基站连接异常
        public const byte ERR_CODE_BASE_ERROR = 0x02;
        // 无线通讯故障
        public const byte ERR_CODE_TIMEOUT = 0x99;

        // 编码
        public const string GB2312 = "gb2312";
        /// <summary>
        /// GBK two-byte codes are what Common.GetLocation turns into glyph offsets.
        /// </summary>
        public const string GBK = "gbk";
        /// <summary>
        /// Default encoding of Common.ByteConvertToString and StringConvertToByte.
        /// </summary>
        public const string ASCII = "us-ascii";

        // 广播物理帧
        public static readonly byte[] Baddress = new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
    }

}
