namespace K12AlroTixWritingPad.Models
{
    /// <summary>
    /// 書寫板資訊
    /// </summary>
    public class WriteDataModel
    {
        /// <summary>
        /// 按鈕資料
        /// </summary>
        public PadKeys nkey;
        /// <summary>
        /// 壓感筆頭X軸
        /// </summary>
        public int x;
        /// <summary>
        /// 壓感筆頭Y軸
        /// </summary>
        public int y;
        /// <summary>
        /// 壓力
        /// </summary>
        public int pressure;
    }

    /// <summary>
    /// Several members share values: COMMIT equals UP at 0x1000, PROMPT equals RIGHT at 0x2000;
    /// unnamed ones count up by one.
    /// </summary>
    public enum PadKeys
    {
        PEN_KEY_UP_ = 0x1000,
        PEN_KEY_STOP_,
        PEN_KEY_CLEAN_,
        PEN_KEY_RIGHT_ = 0x2000,
        PEN_KEY_WRONG_,
        PEN_KEY_FULL_ = 0x4000,
        PEN_KEY_HALF_,
        PEN_KEY_COMMIT_ = 0x1000,
        PEN_KEY_PROMPT_ = 0x2000
    }
}
