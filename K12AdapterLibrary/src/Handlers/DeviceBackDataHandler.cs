/*
 * Writes each back-data frame to the console as a timestamped hex dump.
 */
using K12AdapterLibrary.AnswerAdapter;
using K12AnswerAdapter;
using System;
using System.Text;

namespace K12AdapterLibrary.Handlers
{
    public class DeviceBackDataHandler
    {
        public void Handle(byte[] data, int flag)
        {
            // Frames with flag 1 and 0x26 at index 9 are not logged.
            if (flag == 1 && data[9] == 0x26)
            {
                return;
            }
            Console.WriteLine("上位机 " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss:fff") + " " +Common.ByteConvertToHexStr(data, ' '));
            Encoding.UTF8.GetString(data);
        }
    }
}
