/*
 * Plain data carriers for the writing pad: a device description, an online status, one pen sample
 * and one key event, each keeping its constructor arguments in public settable properties without
 * validation. StudentQuestionModel reads the device's mac to address questions, copies x, y and
 * pressure from a draw sample into its track list, and decodes a key event's buttonValue as a
 * bitmask.
 */
namespace K12TelmeNiaWritingPad.Models
{
    public class TelmeNiaDeviceInfo
    {
        /// <summary>
        /// 写字板
        /// </summary>
        /// <param name="mac">mac</param>
        /// <param name="maxX">x轴坐标最大值</param>
        /// <param name="maxY">y轴坐标最大值</param>
        /// <param name="pressureRange">压感范围0-512(512为最大值)</param>
        public TelmeNiaDeviceInfo(string mac, int maxX, int maxY, int pressureRange)
        {
            this.mac = mac;
            this.maxX = maxX;
            this.maxY = maxY;
            this.pressureRange = pressureRange;
        }
        /// <summary>
        /// 序列化mac
        /// </summary>
        public string mac { get; set; }

        /// <summary>
        /// x轴坐标最大值
        /// </summary>
        public int maxX { get; set; }


        /// <summary>
        /// y轴坐标最大值
        /// </summary>
        public int maxY { get; set; }

        /// <summary>
        /// 压感范围0-512(512为最大值)
        /// </summary>
        public int pressureRange { get; set; }
    }
    /// <summary>
    /// Pairs a pad's mac with whether it is connected; it has no constructor, so both values are
    /// set through the properties.
    /// </summary>
    public class TelmeNiaDeviceOnlineStatusModel
    {
        public string mac { get; set; }
        public bool isOnline { get; set; }
    }
    public class TelmeNiaDrawInfo
    {
        public TelmeNiaDrawInfo(string mac, int x, int y, int pressure)
        {
            this.mac = mac;
            this.x = x;
            this.y = y;
            this.pressure = pressure;
        }
        public string mac { get; set; }
        /// <summary>
        /// x轴坐标，相当于触屏的X坐标
        /// </summary>
        public int x { get; set; }
        /// <summary>
        /// y轴坐标，相当于触屏的Y坐标
        /// </summary>
        public int y { get; set; }

        /// <summary>
        /// 当前写字板压感范围0-512，写字板通过设置寄存器可以调整实际压感范围
        /// </summary>
        public int pressure { get; set; }
    }
    /// <summary>
    /// buttonValue bits read by StudentQuestionModel: 0x800 up, 0x400 down, 0x200 confirm, 0x04
    /// through 0x100 options A to G, and 0x02/0x01 as F/G for true/false questions.
    /// </summary>
    public class TelmeNiaKeyDataInfo
    {
        public TelmeNiaKeyDataInfo(string mac, int buttonValue, int questionNo, int mode)
        {
            this.mac = mac;
            this.buttonValue = buttonValue;
            this.questionNo = questionNo;
            this.mode = mode;
        }
        /// <summary>
        /// 按键的组合值，从低到高，每位表示一个按键动作
        /// </summary>
        public int buttonValue { get; set; }
        public string mac { get; set; }
        public int questionNo { get; set; }
        public int mode { get; set; }
    }
}
