namespace K12AlroTixWritingPad.Models
{
    /// <summary>
    /// Single-bit key flags; A is 1, B 2, up to Clear at 2048.
    /// </summary>
    public enum KeyConstants
    {
        /// <summary>
        /// (無)
        /// </summary>
        None = 0,
        /// <summary>
        /// 單選A
        /// </summary>
        A = 0b_0000_0000_01,
        /// <summary>
        /// 單選B
        /// </summary>
        B = 0b_0000_0000_10,
        /// <summary>
        /// 單選C
        /// </summary>
        C = 0b_0000_0001_00,
        /// <summary>
        /// 單選D
        /// </summary>
        D = 0b_0000_0010_00,
        /// <summary>
        /// 單選E
        /// </summary>
        E = 0b_0000_0100_00,
        /// <summary>
        /// 單選F
        /// </summary>
        F = 0b_0000_1000_00,
        /// <summary>
        /// 是
        /// </summary>
        Right = 0b_0001_0000_00,
        /// <summary>
        /// 否
        /// </summary>
        Wrong = 0b_0010_0000_00,
        /// <summary>
        /// 向上
        /// </summary>
        Up = 0b_0100_0000_00,
        /// <summary>
        /// 向下
        /// </summary>
        Down = 0b_1000_0000_00,
        /// <summary>
        /// 確認
        /// </summary>
        Confirm = 0b_0100_0000_0000,
        /// <summary>
        /// 清除
        /// </summary>
        Clear = 0b_1000_0000_0000
    }
}
