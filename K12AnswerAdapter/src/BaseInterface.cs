using K12AnswerAdapter.Hid;

namespace K12AnswerAdapter
{
    #region 基本类型
    /// <summary>
    /// 构造命令时的状态码
    /// </summary>
    public enum BulidCmdStatus
    {
        /// <summary>
        /// 命令构造成功
        /// </summary>
        CMD_OK = 0,

        /// <summary>
        /// 错误的地址
        /// </summary>
        CMD_ERROR_ADDRESS = 1,

        /// <summary>
        /// 错误的数据
        /// </summary>
        CMD_ERROR_DATA   = 2,

        /// <summary>
        /// 基座未连接
        /// </summary>
        CMD_BASE_DISCONNECTED = 3,

        /// <summary>
        /// 基座忙
        /// </summary>
        CMD_BASE_BUSY = 4,

        /// <summary>
        /// 超时
        /// </summary>
        CMD_TIMEOUT = 5,

        /// <summary>
        /// 发送错误
        /// </summary>
        CMD_SEND_ERROR = 6,
    }

    /// <summary>
    /// Crc8的多项式
    /// </summary>
    public enum CRC8_POLY
    {
        /// <summary>
        /// Polynomials in normal MSB-first form with the x^8 term implicit, e.g. 0x07 is
        /// x^8+x^2+x+1. Init value, reflection and final XOR are not part of these values.
        /// </summary>
        CRC8 = 0xD5,
        CRC8_CCITT = 0x07,
        CRC8_DALLAS_MAXIM = 0x31,
        CRC8_SAE_J1850 = 0x1D,
        CRC_8_WCDMA = 0x9B
    }
    #endregion
}
