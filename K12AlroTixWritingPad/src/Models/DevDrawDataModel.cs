using K12AlroTixWritingPad.Interops;

namespace K12AlroTixWritingPad.Models
{
    /// <summary>
    /// 繪圖 裝置資訊Model
    /// </summary>
    public class DevDrawDataModel : BasicDevDataModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="pressure"></param>
        /// <param name="type"></param>
        /// <param name="uid"></param>
        public DevDrawDataModel(int x, int y, int pressure, enumClientInfoType type, string uid) : base(type, uid)
        {
            // The point is stored unscaled, so x and y stay in device units and must be mapped
            // against the pad's maxX and maxY by the consumer.
            this.x = x;
            this.y = y;
            // Pressure is kept raw; its range is the device's and is not clamped here.
            this.pressure = pressure;
        }

        /// <summary>
        /// x axis
        /// </summary>
        public int x { get; set; }

        /// <summary>
        /// y axis
        /// </summary>
        public int y { get; set; }

        /// <summary>
        /// 力道
        /// </summary>
        public int pressure { get; set; }
    }
}
