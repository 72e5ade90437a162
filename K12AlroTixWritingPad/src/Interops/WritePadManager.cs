/*
 * Wraps the native pad service in one shared instance. Startup sets timeouts, initialises the
 * tablet type and opens the listening port, then registers two callbacks; Shutdown stops the
 * service and clears native state. Connection notices pass through OnClientNotify into
 * WriteNotifyModel and are raised as OnNotifiyEvent. Client data passes through OnClientDataRead
 * into WriteDataModel and is raised as OnDevDataEvent. The send methods copy text into fixed
 * zeroed buffers or pass arrays straight through, and only log the returned status, while the
 * static isStart flag stops Startup and Shutdown from running twice.
 */
using K12AlroTixWritingPad.Models;
using System;
using System.Runtime.InteropServices;
using K12SmartLessonForPad.Data.Dto.Models.WritePadModels;

namespace K12AlroTixWritingPad.Interops
{
    public class WritePadManager
    {
        /// <summary>
        /// The delegates handed to native code are kept in static fields so the garbage collector
        /// cannot reclaim them while the library still holds their function pointers.
        /// </summary>
        static WritePadInterop.DevNotifyAction devNotifyAction;
        static WritePadInterop.DevDataAction devDataAction;
        static bool isStart = false;
        static int port = 6000;
        public static readonly WritePadManager Instance = new WritePadManager();

        /// <summary>
        /// Notify event
        /// </summary>
        public event Action<WriteNotifyModel> OnNotifiyEvent = null;
        /// <summary>
        /// DataMode event
        /// </summary>
        public event Action<WriteDataModel> OnDevDataEvent = null;

        #region ***** DLL *****
        /// <summary>
        /// 啟動服務
        /// </summary>
        public void Startup()
        {
            if (isStart)
                return;
            // Only the result of opening the port decides success. If it fails, isStart stays
            // false, no callbacks are registered, and a later call tries again.
            var state = StartupRun();

            if (state != enumReturnState.Success)
                return;

            isStart = true;

            #region callback event
            devNotifyAction = new WritePadInterop.DevNotifyAction(OnClientNotify);
            devDataAction = new WritePadInterop.DevDataAction(OnClientDataRead);

            WritePadInterop.ugWifiRegisterDevCallback(devNotifyAction);//連接狀態通知
            WritePadInterop.ugWifiRegisterDataCallback(devDataAction);//客戶端數據通知
            #endregion
        }

        /// <summary>
        /// 發送學生資訊
        /// </summary>
        /// <param name="stuInfo"></param>
        public void SendStudentInfoByte(string stuInfo)
        {
            // Text longer than 100 bytes is cut to 100, and the rest of the buffer stays zero. For
            // "Amy", three bytes are copied and 3 is passed as the length, and the same buffer
            // goes in as both uid and name.
            byte[] source = new byte[100];
            var stuInfoBytes = System.Text.Encoding.Default.GetBytes(stuInfo);
            int length = Math.Min(stuInfoBytes.Length, 100);
            Array.Copy(stuInfoBytes, 0, source, 0, length);
            enumReturnState state = (enumReturnState)WritePadInterop.ugWifiSendStudentInfo(source, source, 0,0, length);
            LogHelper.Debug($"ugWifiSendStudentInfo:{state}");
        }

        /// <summary>
        /// 發送學校資訊
        /// </summary>
        /// <param name="schlInfo"></param>
        public void SendSchoolInfoByte(string schlInfo)
        {
            byte[] source = new byte[100];
            var schlInfoBytes = System.Text.Encoding.Default.GetBytes(schlInfo);
            int length = Math.Min(schlInfoBytes.Length, 100);
            Array.Copy(schlInfoBytes, 0, source, 0, length);
            enumReturnState state = (enumReturnState)WritePadInterop.ugWifiSendSchoolInfo(source, source, length);
            LogHelper.Debug($"ugWifiSendStudentInfo:{state}");
        }

        public void SetMultiAnsnwerTypeByte(enumAnsType[] ansType, int[] ansIndex, byte[] mac)
        {
            // The count comes from ansIndex, so ansType needs at least as many entries as
            // ansIndex.
            enumReturnState state = (enumReturnState)WritePadInterop.ugWifiMultiAnswer(ansType, ansIndex, ansIndex.Length, mac);
            LogHelper.Debug($"ugWifiMultiAnswer:{state}");
        }

        public void SetMultiCommonAnswerStateByte(enumAnsStatus ansStatus, byte[] mac)
        {
            enumReturnState state = (enumReturnState)WritePadInterop.ugWifiCommonAnswerState(ansStatus, mac);
            LogHelper.Debug($"enumReturnState:{state}");
        }

        public void SendToDevDisplayInfosByte(string value,byte[] mac)
        {
            byte[] source = new byte[256];
            var byteValue = System.Text.Encoding.Default.GetBytes(value);
            // The full 256-byte buffer length is passed rather than the copied count, so "Hi"
            // still sends 256 bytes, 254 of them zero.
            int length = Math.Min(byteValue.Length, 256);
            Array.Copy(byteValue, 0, source, 0, length);
            enumReturnState state = (enumReturnState)WritePadInterop.ugWifiSetDisplayInfos(source, source.Length, mac);
            LogHelper.Debug($"ugWifiSetDisplayInfos:{state}");
        }

        /// <summary>
        /// Set AnswerType
        /// </summary>
        /// <param name="ansType"></param>
        /// <param name="ansIndex"></param>
        /// <param name="macMode"></param>
        public void SetAnswerType(enumAnsType ansType, int ansIndex, byte[] macMode)
        {
            enumReturnState state = (enumReturnState)WritePadInterop.ugWifiSingleAnswer(ansType, ansIndex, macMode);
            LogHelper.Debug($"ugWifiSingleAnswer:{state}");
        }

        /// <summary>
        /// 關閉服務
        /// </summary>
        public void Shutdown()
        {
            if (!isStart)
                return;

            // If the native shutdown does not report Success, CleanRun is skipped and isStart
            // stays true, so Shutdown can be called again.
            if (WritePadInterop.ugWifiShutdown() != (int)enumReturnState.Success)
                return;

            CleanRun();
            isStart = false;
        }
        #endregion

        #region ***** EventHandler *****
        int OnClientNotify(IntPtr client)
        {
            // The WIFICLIENT is copied out of native memory by value, and the model and the event
            // work only on the managed copy.
            WIFICLIENT lsClient = (WIFICLIENT)Marshal.PtrToStructure(client, typeof(WIFICLIENT));
            var notifyModel = ConvertNotifyModel(lsClient);
            OnNotifiyEvent?.Invoke(notifyModel);
            return 0;
        }

        /// <summary>
        /// The key code and the pen sample are copied whatever infoType says, so a key packet still
        /// carries whatever x, y and pressure the native struct held.
        /// </summary>
        WriteDataModel ConvertDataModel(WIFICLIENTINFO wifiClt)
        {
            WriteDataModel dataModel = new WriteDataModel();
            dataModel.nkey = (PadKeys)wifiClt.nkey;
            PENPACKET penPacket = wifiClt.penPkt;

            dataModel.pressure = (int)penPacket.pre;
            dataModel.x = (int)penPacket.x;
            dataModel.y = (int)penPacket.y;

            return dataModel;
        }

        int OnClientDataRead(IntPtr pcltInfo)
        {
            WIFICLIENTINFO wifiClt = (WIFICLIENTINFO)Marshal.PtrToStructure(pcltInfo, typeof(WIFICLIENTINFO));
            WriteDataModel datamodel = ConvertDataModel(wifiClt);
            OnDevDataEvent?.Invoke(datamodel);
            return 0;
        }
        #endregion

        #region ***** private *****
        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="wifiClient"></param>
        /// <returns></returns>
        WriteNotifyModel ConvertNotifyModel(WIFICLIENT wifiClient)
        {
            // The uid, barcode and name arrays are decoded whole, so unused trailing zero bytes
            // stay in the strings as '\0' characters.
            var state = wifiClient.isConnected ? enumPadState.On : enumPadState.Off;

            return new WriteNotifyModel()
            {
                uid = wifiClient.clientUid == null ? "" : System.Text.Encoding.Default.GetString(wifiClient.clientUid),
                barcode = wifiClient.clientBarcode == null ? "" : System.Text.Encoding.Default.GetString(wifiClient.clientBarcode),
                name = wifiClient.clientName == null ? "" : System.Text.Encoding.Default.GetString(wifiClient.clientName),
                mac = wifiClient.clientMac == null ? "" : BytesToString(wifiClient.clientMac),
                bytesMac = wifiClient.clientMac,
                state = state
            };
        }

        /// <summary>
        /// Turns the first 16 bytes of the MAC array into characters. Bytes above 0x10 are kept as
        /// they are and the others are shifted by 0x30, so 5 becomes '5', 0x41 stays 'A', and 0x10
        /// becomes '@'.
        /// </summary>
        string BytesToString(byte[] buffer)
        {
            char[] CaPasswd = new char[16];
            for (int i = 0; i < 16; i++)
            {
                if (buffer[i] > 0x010)
                {
                    CaPasswd[i] = (char)buffer[i];
                }
                else
                {
                    CaPasswd[i] = (char)(buffer[i] + 0x30);
                }
            }
            return new string(CaPasswd);
        }

        /// <summary>
        /// 啟動服務
        /// </summary>
        /// <returns></returns>
        private enumReturnState StartupRun()
        {
            int ret;
            // The timeout is in minutes and the heartbeat in seconds, and both are set before init
            // and startup. ugWifiInit's return value is overwritten on the next line, so only
            // ugWifiStartup's result reaches Startup.
            WritePadInterop.ugWifiSetSleepTimeout(180);//休眠時間
            WritePadInterop.ugWifiSetHeartInterval(10);//心跳間隔
            ret = WritePadInterop.ugWifiInit(enumTabletType.TT_A503);//設置平板類型，否則無法創建客戶端
            ret = WritePadInterop.ugWifiStartup(port);
            return (enumReturnState)ret;
        }

        /// <summary>
        /// 清除
        /// </summary>
        /// <returns></returns>
        private enumReturnState CleanRun()
        {
            return (enumReturnState)WritePadInterop.ugWifiClean();
        }
        #endregion
    }
}
