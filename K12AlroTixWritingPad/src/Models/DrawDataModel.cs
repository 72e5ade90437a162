/*
 * Holds one pen sample as x, y and pressure: the same three values DevDrawDataModel carries, but
 * without the device type or uid.
 */
using K12AlroTixWritingPad.Interops;

namespace K12AlroTixWritingPad.Models
{
    public class DrawDataModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="pressure"></param>
        public DrawDataModel(int x, int y, int pressure)
        {
            this.x = x;
            this.y = y;
            this.pressure = pressure;
        }
        /// <summary>
        /// The constructor stores its arguments as given, with no clamping against a device's maxX
        /// or maxY.
        /// </summary>
        public int x { get; set; }
        public int y { get; set; }
        public int pressure { get; set; }
    }
}
