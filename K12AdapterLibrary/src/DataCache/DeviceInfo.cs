/*
 * Static, process-wide store for the connected base device's MAC address, name, serial number,
 * channel and connection state.
 */
using K12AdapterLibrary.AnswerAdapter;
using K12AdapterLibrary.Models;

namespace K12AdapterLibrary.DataCache
{
    public class DeviceInfo
    {
        public static byte[] MacAddress { get; set; }
        public static string BaseName { get; set; }
        public static string BaseSN { get; set; }
        public static int Channel { get; set; }
        public static bool IsConnect { get; set; }
    }
}
