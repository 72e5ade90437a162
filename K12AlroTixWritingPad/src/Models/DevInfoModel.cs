using K12AlroTixWritingPad.Interops;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace K12AlroTixWritingPad.Models
{
    public class DevInfoModel
    {
        /// <summary>
        /// 連線裝置序號
        /// </summary>
        public string mac { get; set; }

        /// <summary>
        /// 裝置辨別碼
        /// </summary>
        public string uid { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 裝置號碼
        /// </summary>
        public string number { get; set; }

        /// <summary>
        /// 裝置條碼
        /// </summary>
        public string barcode { get; set; }

        /// <summary>
        /// 連線狀態
        /// </summary>
        public bool isConnected { get; set; }

        /// <summary>
        /// Pair狀態
        /// </summary>
        public bool isShakeHand { get; set; }

        /// <summary>
        /// 需大於 0 否則會出現 「The requested Lock is already held」行為
        /// </summary>
        public short maxX { get; set; }

        /// <summary>
        /// 需大於 0 否則會出現 「The requested Lock is already held」行為
        /// </summary>
        public short maxY { get; set; }

        /// <summary>
        /// 接觸寫版力道
        /// </summary>
        public short pressure { get; set; }

        /// <summary>
        /// The offsets must match the native struct byte for byte: 4 for the type, four 20-byte
        /// strings, a 16-byte barcode, two 1-byte flags and then three shorts. Bytes 0-3 are type,
        /// 4-83 the strings, 84-99 the barcode, 100 connected, 101 paired, and 102, 104 and 106 the
        /// shorts.
        /// </summary>
        public void GetData(IntPtr client)
        {
            // Running byte offset into the native block, advanced after each field is read.
            int tmp = 0;

            // 繪圖資訊
            int type = Marshal.ReadInt32(client, tmp); tmp += Marshal.SizeOf(typeof(Int32));            

            // 裝置序號
            this.mac = MarshalHelper.GetString(client, tmp, 20); tmp += 20;
            // 學員辨別碼
            this.uid = MarshalHelper.GetString(client, tmp, 20); tmp += 20;
            // 姓名
            this.name = MarshalHelper.GetString(client, tmp, 20); tmp += 20;
            // 裝置號碼
            this.number = MarshalHelper.GetString(client, tmp, 20); tmp += 20;
            // 裝置條碼
            this.barcode = MarshalHelper.GetString(client, tmp, 16); tmp += 16;
            // 設備連線狀態
            this.isConnected = MarshalHelper.GetBool(client, tmp); tmp += 1;
            // 設備Pair狀態
            this.isShakeHand = MarshalHelper.GetBool(client, tmp);

            // The range fields are read only for a connected device, so a disconnected one keeps
            // its last pressure value.
            if (this.isConnected)
            {
                // This skips the pairing flag byte only here, because the fields after it are read
                // only in this branch.
                tmp += 1;

                // 最大X軸
                this.maxX = Marshal.ReadInt16(client, tmp); tmp += 2;
                // 最大Y軸
                this.maxY = Marshal.ReadInt16(client, tmp); tmp += 2;
                // 力道
                this.pressure = Marshal.ReadInt16(client, tmp);
            }
            else
            {
                // A value of 1 keeps maxX and maxY above zero, as the property comments require,
                // while no real range is known.
                this.maxX = 1;
                this.maxY = 1;
            }
        }
    }
}
