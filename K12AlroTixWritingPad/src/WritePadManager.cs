/*
 * Wraps the native Wi-Fi tablet library in a singleton that starts and stops the receiver and
 * turns raw native callbacks into typed .NET events. Open initialises the library, registers the
 * device and data callbacks, then starts listening on a port, and reports the outcome through
 * OnDeviceStart; Close shuts it down. The device callback reports connects and disconnects through
 * OnDevOnlineStatusChanged. The data callback reads a packed record from native memory and raises
 * the event that matches its type. The remaining methods send mode, answer type, status, name and
 * display text to pads, encoding string addresses with Encoding.Default.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using K12AlroTixWritingPad.Interops;
using K12AlroTixWritingPad.Models;

namespace K12AlroTixWritingPad
{
    public class WritePadManager
    {

        /// <summary>
        /// Kept in fields so the delegates handed to native code stay reachable and are not
        /// garbage-collected while the library can still call them.
        /// </summary>
        public WritePadInterop.DevNotifyAction onDevNotifyProc;
        public WritePadInterop.DevDataAction onDevDataProc;

        public event Action<bool> OnDeviceStart;
        public event Action OnDeviceClose;
        public event Action<DevInfoModel> OnDevOnlineStatusChanged;
        public event Action<DevDrawDataModel> OnDevDraw;
        public event Action<DevKeyDataModel> OnDevKeyPress;
        public event Action<DevNameDataModel> OnDevName;
        public event Action<DevUidDataModel> OnDevUid;
        public event Action<DevBarcodeDataModel> OnDevBarcode;
        public event Action<DevAnswerKeyDataModel> OnAnswerKey;

        /// <summary>
        /// The tablet type passed to ugWifiInit by Open. _devMode records the last mode that
        /// SetDeviceMode(mode) applied successfully.
        /// </summary>
        enumTabletType _devType = enumTabletType.TT_A402;
        enumTabletMode _devMode = enumTabletMode.TM_COMB;

        private WritePadManager() { }
        private static WritePadManager _instance;
        public static WritePadManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new WritePadManager();
                }
                return _instance;
            }
        }

        private bool _deviceOpenStatus;
        public bool DeviceOpenStatus
        {
            get { return _deviceOpenStatus; }
        }

        public void Open(int port = 6000)
        {
            try
            {
                // Callbacks are registered only after a successful init and before ugWifiStartup
                // begins listening.
                if (WritePadInterop.ugWifiInit(_devType) == 0)
                {
                    onDevNotifyProc = DevCallBack;
                    onDevDataProc = DataCallBack;
                    WritePadInterop.ugWifiRegisterDevCallback(onDevNotifyProc);
                    WritePadInterop.ugWifiRegisterDataCallback(onDevDataProc);
                    var status = false;
                    // A zero return means success. A nonzero startup result, a failed init or an
                    // exception each leave DeviceOpenStatus false and raise OnDeviceStart(false).
                    if (WritePadInterop.ugWifiStartup(port) == 0)
                    {
                        status = true;
                    }
                    _deviceOpenStatus = status;
                    if (OnDeviceStart != null)
                    {
                        OnDeviceStart(status);
                    }
                }
                else
                {
                    _deviceOpenStatus = false;
                    if (OnDeviceStart != null)
                    {
                        OnDeviceStart(false);
                    }
                }
            }
            catch (Exception)
            {
                _deviceOpenStatus = false;
                if (OnDeviceStart != null)
                {
                    OnDeviceStart(false);
                }
            }
        }

        public void Close()
        {
            try
            {

                // The flag is cleared before the native calls, so DeviceOpenStatus reads false
                // even if shutdown throws. Exceptions are swallowed, and OnDeviceClose is then not
                // raised.
                _deviceOpenStatus = false;
                WritePadInterop.ugWifiShutdown();
                WritePadInterop.ugWifiClean();
                if (OnDeviceClose != null)
                {
                    OnDeviceClose();
                }
            }
            catch (Exception)
            { }
        }

        public int DevCallBack(IntPtr client)
        {
            // Builds the device info from the native client pointer and raises the same event for
            // connects and disconnects. Listeners tell them apart by isConnected.
            var model = new DevInfoModel();
            model.GetData(client);
            if (OnDevOnlineStatusChanged != null)
            {
                OnDevOnlineStatusChanged(model);
            }

            return 0;
        }

        public int DataCallBack(IntPtr pcltInfo)
        {
            int iOffset = 0;
            // The record is read field by field: a pointer, the type int, then the pen X, Y and
            // pressure shorts, one skipped short, and the key int. With 8-byte pointers the
            // offsets are 0, 8, 12, 14, 16, 18 and 20.
            IntPtr umac = Marshal.ReadIntPtr(pcltInfo, iOffset);

            iOffset += Marshal.SizeOf(typeof(IntPtr));
            int iType = Marshal.ReadInt32(pcltInfo, iOffset);

            iOffset += Marshal.SizeOf(typeof(int));
            short sPenX = Marshal.ReadInt16(pcltInfo, iOffset);

            iOffset += Marshal.SizeOf(typeof(short));
            short sPenY = Marshal.ReadInt16(pcltInfo, iOffset);

            iOffset += Marshal.SizeOf(typeof(short));
            short sPress = Marshal.ReadInt16(pcltInfo, iOffset);

            iOffset += Marshal.SizeOf(typeof(short));
            iOffset += Marshal.SizeOf(typeof(short));

            int iKey = Marshal.ReadInt32(pcltInfo, iOffset);

            int nSize = Marshal.SizeOf(typeof(int));
            // The two address strings come from the separate buffer that umac points to, read at
            // nSize + 20 and nSize + 40 with 20 as the length argument. With a 4-byte int these
            // are offsets 24 and 44.
            iOffset = nSize + 20;
            String mac1 = MarshalHelper.GetString(umac, iOffset, 20);

            iOffset = nSize + 40;
            String mac2 = MarshalHelper.GetString(umac, iOffset, 20);

            iOffset = nSize + 80;
            // displayInfo is never filled, so the name, uid and barcode events always carry an
            // empty display string.
            string displayInfo = string.Empty;

            // Each event carries mac1 as the device address. Only the name, uid and barcode events
            // also get mac2. Answer-signal and unknown types raise nothing.
            enumClientInfoType iClientInfoType = (enumClientInfoType)iType;
            switch (iClientInfoType)
            {
                case enumClientInfoType.CIT_PEN:
                    if (OnDevDraw != null)
                    {
                        OnDevDraw(new DevDrawDataModel(sPenX, sPenY, sPress, iClientInfoType, mac1));
                    }
                    break;
                case enumClientInfoType.CIT_PK:
                    if (OnDevKeyPress != null)
                    {
                        OnDevKeyPress(new DevKeyDataModel(iKey, iClientInfoType, mac1));
                    }
                    break;
                case enumClientInfoType.CIT_DEVNAME:
                    if (OnDevName != null)
                    {
                        OnDevName(new DevNameDataModel(iClientInfoType, mac1, mac2, displayInfo));
                    }
                    break;
                case enumClientInfoType.CIT_DEVUID:
                    if (OnDevUid != null)
                    {
                        OnDevUid(new DevUidDataModel(iClientInfoType, mac1, mac2, displayInfo));
                    }
                    break;
                case enumClientInfoType.CIT_DEVBARCODE:
                    if (OnDevBarcode != null)
                    {
                        OnDevBarcode(new DevBarcodeDataModel(iClientInfoType, mac1, mac2, displayInfo));
                    }
                    break;
                case enumClientInfoType.CIT_ANS_KEY:
                    // The answer key holds a key id in bits 16 to 23 and the pressed buttons as a
                    // bit mask in the low byte. For iKey 0x00030005, keyId is 3 and the low byte 5
                    // gives "AC".
                    int keyId = (iKey >> 16) & 0xFF;
                    string key = GetA402KeyValue(iKey & 0xFF);
                    if (OnAnswerKey != null)
                    {
                        OnAnswerKey(new DevAnswerKeyDataModel(keyId, key, iClientInfoType, mac1));
                    }
                    break;
                case enumClientInfoType.CIT_ANS_SIGNAL:
                    break;
                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// 学生模式
        /// </summary>
        public bool SetDeviceMode(enumTabletMode mode)
        {
            // Passes no address, unlike the overload below. Only a zero result updates _devMode,
            // so it holds the last mode the library accepted.
            if (WritePadInterop.ugWifiSetTabletMode(mode, null) == 0)
            {
                _devMode = mode;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 教师模式
        /// </summary>
        public bool SetDeviceMode(enumTabletMode mode, string mac)
        {
            if (WritePadInterop.ugWifiSetTabletMode(mode, Encoding.Default.GetBytes(mac)) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 开始答题
        /// </summary>
        public bool SetAnsnwerType(enumAnsType ansType, int index, string mac)
        {
            return SetAnsnwerTypeByte(ansType, index, Encoding.Default.GetBytes(mac));
        }

        public bool SetAnsnwerTypeByte(enumAnsType ansType, int index, byte[] mac = null)
        {
            // AT_NONE and any value above 4 are rejected with false before reaching native code.
            if (ansType == enumAnsType.AT_NONE || (int)ansType > 4)
            {
                return false;
            }
            return WritePadInterop.ugWifiSetAnsType(ansType, index, mac) == 0;
        }

        /// <summary>
        /// 多设备开始答题，这个接口将题型下发给所有的设备，设备接收到题目并开始答题
        /// </summary>
        public bool SetMultiAnsnwerType(enumAnsType[] ansType, int[] index, string mac)
        {
            return SetMultiAnsnwerTypeByte(ansType, index, Encoding.Default.GetBytes(mac));
        }

        /// <summary>
        /// 多设备开始答题，这个接口将题型下发给所有的设备，设备接收到题目并开始答题
        /// </summary>
        public bool SetMultiAnsnwerTypeByte(enumAnsType[] ansType, int[] index, byte[] mac)
        {
            // ansType.Count() is passed as the count for both arrays, so index must have at least
            // as many entries as ansType.
            return WritePadInterop.ugWifiMultiAnswer(ansType, index, ansType.Count(), mac) == 0;
        }

        /// <summary>
        /// 多设备开始答题时题型公共状态（不保存单独的状态得用逗号隔开）
        /// </summary>
        public bool SetMultiCommonAnswerState(enumAnsStatus ansStatus, string mac)
        {
            return SetMultiCommonAnswerStateByte(ansStatus, Encoding.Default.GetBytes(mac));
        }

        /// <summary>
        /// 多设备开始答题时题型公共状态（不保存单独的状态得用逗号隔开）
        /// </summary>
        public bool SetMultiCommonAnswerStateByte(enumAnsStatus ansStatus, byte[] mac = null)
        {
            return WritePadInterop.ugWifiCommonAnswerState(ansStatus, mac) == 0;
        }

        /// <summary>
        /// 设置设备名称
        /// </summary>
        /// <param name="mac">设备唯一标示</param>
        /// <param name="name">想要设置的名称</param>
        public bool SetName(string mac, string name)
        {
            // Sends the name as device info with 0 as the last argument. Returns true when the
            // native call returns zero.
            var nameBytes = Encoding.Default.GetBytes(name.ToCharArray());
            return  WritePadInterop.ugWifiSetDevInfo(Encoding.Default.GetBytes(mac), nameBytes, 0)==0;
        }

        /// <summary>
        /// 设置设备状态
        /// </summary>
        public bool SetAnswerStatus(enumAnsStatus ansStatus, string mac = null)
        {
            // A null, empty or whitespace address is sent as null rather than as encoded bytes.
            if (string.IsNullOrWhiteSpace(mac))
            {
                return WritePadInterop.ugWifiSetAnsStatus(ansStatus, null) != 0;
            }
            return WritePadInterop.ugWifiSetAnsStatus(ansStatus, Encoding.Default.GetBytes(mac)) != 0;
        }

        /// <summary>
        /// 设置答题结果
        /// </summary>
        public bool ReponseAnswer(string strMac)
        {
            var mac = Encoding.Default.GetBytes(strMac);
            return WritePadInterop.ugWifiSetAnsResponse(mac, 0) != 0;
        }

        public void SetDisplayInfo(string info, string strMac)
        {
            var mac = Encoding.Default.GetBytes(strMac);
            var infoData = Encoding.Default.GetBytes(info);
            // The encoded byte length is passed, not the string length. The two differ when
            // Encoding.Default uses multibyte characters for the text.
            WritePadInterop.ugWifiSetDisplayInfos(infoData, infoData.Length, mac);
        }

        public void SetDisplayInfoByte(string info, byte[] mac = null)
        {
            var infoData = Encoding.Default.GetBytes(info);
            // Works like SetDisplayInfo but takes an address that is already encoded, so null can
            // be passed straight through.
            WritePadInterop.ugWifiSetDisplayInfos(infoData, infoData.Length, mac);
        }

        string GetA402KeyValue(int nKey)
        {
            // Each button bit is checked from lowest to highest and its label is appended, so
            // labels come out in bit order. For 0x0A the result is "BD". With no bits set the
            // result stays null, not an empty string.
            string val = null;
            if (((nKey) & 1) > 0)
            {
                val += "A";
            }

            if (((nKey) & 2) > 0)
            {
                val += "B";
            }

            if (((nKey) & 4) > 0)
            {
                val += "C";
            }

            if (((nKey) & 8) > 0)
            {
                val += "D";
            }

            if (((nKey) & 16) > 0)
            {
                val += "E";
            }

            if (((nKey) & 32) > 0)
            {
                val += "F";
            }

            if (((nKey) & 64) > 0)
            {
                val += "1";
            }

            if (((nKey) & 128) > 0)
            {
                val += "0";
            }

            if (((nKey) & 256) > 0)
            {
                val += "确认";
            }

            if (((nKey) & 512) > 0)
            {
                val += "取消";
            }
            return val;
        }
    }
}
