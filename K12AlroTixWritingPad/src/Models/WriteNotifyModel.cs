namespace K12AlroTixWritingPad.Models
{
    /// <summary>
    /// Notify狀態
    /// </summary>
    public enum enumPadState
    {
        Off = 0,
        On = 1
    }

    /// <summary>
    /// 書寫板通知訊息
    /// </summary>
    public class WriteNotifyModel
    {
        /// <summary>
        /// Uid
        /// </summary>
        public string uid { get; set; }

        /// <summary>
        /// 條碼
        /// </summary>
        public string barcode { get; set; }

        /// <summary>
        /// Pad名字
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// Mac
        /// </summary>
        public string mac { get; set; }

        /// <summary>
        /// Raw 20-byte mac as received, for sending commands back to the pad.
        /// </summary>
        public byte[] bytesMac { get; set; }

        /// <summary>
        /// Pad狀態
        /// </summary>
        public enumPadState state { get; set; }
    }
}
