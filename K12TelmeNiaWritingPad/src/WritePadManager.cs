/*
 * Wraps the pad interop layer. Native callbacks for pad state, pen data, buttons, device range and
 * disconnects are re-raised as events that carry model objects. The class also exposes commands to
 * connect, route, authorize pads, and push or close questions on a pad. All callbacks are
 * registered in the constructor, so an instance must exist before pad events can be observed;
 * QuestionManager obtains it through Instance. Commands address a pad by a mac string converted to
 * zero-terminated bytes and passed by reference to the first byte.
 */
using K12TelmeNiaWritingPad.Interops;
using K12TelmeNiaWritingPad.Models;
using System;
using System.Text;
using System.Threading.Tasks;

namespace K12TelmeNiaWritingPad
{
    public class WritePadManager
    {
        /// <summary>
        /// Each delegate is held in a field so it stays reachable while registered. A delegate
        /// passed only as a temporary could be garbage-collected while the interop still calls it.
        /// </summary>
        WritePadInterop.ProgressCallBackForBTA4State stProgressCallbackForBTA4State;
        WritePadInterop.ProgressCallbackForPenData stProgressCallbackForPenData;
        WritePadInterop.ProgressCallbackForButtonV3 stProgressCallbackForButtonV3;
        WritePadInterop.ProgressCallbackForOnlineDeviceState stProgressCallbackForOnlineDeviceState;
        WritePadInterop.ProgressCallbackForBreakConnected stProgressCallbackForBreakConnected;
        WritePadInterop.ProgressCallbackForDataRange stProgressCallbackForDataRange;
        #region 单例
        private static WritePadManager _instance;
        /// <summary>
        /// 断开AP设备，路由连接，蓝牙连接后
        /// </summary>
        public event Action OnAPDeviceDisconnected;
        /// <summary>
        /// 板子相关数值信息
        /// </summary>
        public event Action<TelmeNiaDeviceInfo> OnDeviceInfo;
        /// <summary>
        /// 板子画线信息
        /// </summary>
        public event Action<TelmeNiaDrawInfo> OnDraw;
        /// <summary>
        /// 板子上按键
        /// </summary>
        public event Action<TelmeNiaKeyDataInfo> OnKeyPress;
        /// <summary>
        /// 板子蓝牙通道连接状态改变
        /// </summary>
        public event Action<TelmeNiaDeviceOnlineStatusModel> OnDeviceOnlineStatusChanged;
        public WritePadManager()
        {
            InitAPI();
        }
        private void InitAPI()
        {
            stProgressCallbackForBTA4State = new WritePadInterop.ProgressCallBackForBTA4State(ProgressCallBackForBTA4StateHandler);
            WritePadInterop.SetCallBackForBTA4State(stProgressCallbackForBTA4State);

            stProgressCallbackForPenData = new WritePadInterop.ProgressCallbackForPenData(ProgressCallbackForPenDataHandler);
            WritePadInterop.SetCallBackForPenData(stProgressCallbackForPenData);

            stProgressCallbackForButtonV3 = new WritePadInterop.ProgressCallbackForButtonV3(ProgressCallbackForButtonV3Handler);
            WritePadInterop.SetCallBackForButtonV3(stProgressCallbackForButtonV3);

            stProgressCallbackForOnlineDeviceState = new WritePadInterop.ProgressCallbackForOnlineDeviceState(ProgressCallbackForOnlineDeviceStateHandler);
            WritePadInterop.SetCallBackForOnlineDeviceState(stProgressCallbackForOnlineDeviceState);

            stProgressCallbackForDataRange = new WritePadInterop.ProgressCallbackForDataRange(ProgressCallbackForDataRangeHandler);
            WritePadInterop.SetCallBackForDataRange(stProgressCallbackForDataRange);

            stProgressCallbackForBreakConnected = new WritePadInterop.ProgressCallbackForBreakConnected(ProgressCallbackForBreakConnectedHandler);
            WritePadInterop.SetCallBackForBreakConnected(stProgressCallbackForBreakConnected);

        }
        /// <summary>
        /// 单例
        /// </summary>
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
        #endregion
        /// <summary>
        /// Raises the status event with isOnline set to true; macState and deviceRSSI are not
        /// forwarded.
        /// </summary>
        private void ProgressCallBackForBTA4StateHandler(string macAddr, int macState, int deviceRSSI)
        {
            OnDeviceOnlineStatusChanged?.Invoke(new TelmeNiaDeviceOnlineStatusModel
            {
                mac = macAddr,
                isOnline = true
            });

        }
        private void ProgressCallbackForPenDataHandler(string macAddr, int x, int y, int preasure)
        {
            OnDraw?.Invoke(new TelmeNiaDrawInfo(macAddr, x, y, preasure));
        }
        private void ProgressCallbackForButtonV3Handler(string macAddr, int buttonValue, int iScreenValue, int iMode)
        {
            OnKeyPress?.Invoke(new TelmeNiaKeyDataInfo(macAddr, buttonValue, iScreenValue, iMode));
        }
        /// <summary>
        /// Raises the same status event as the BTA4 state handler, again with isOnline true; state
        /// and rssi are not forwarded.
        /// </summary>
        private void ProgressCallbackForOnlineDeviceStateHandler(string macAddr, int state, int rssi)
        {
            OnDeviceOnlineStatusChanged?.Invoke(new TelmeNiaDeviceOnlineStatusModel
            {
                mac = macAddr,
                isOnline = true
            });
        }
        private void ProgressCallbackForDataRangeHandler(string macAddr, int length, int width, int pressureRange)
        {
            // TelmeNiaDeviceInfo takes width before length, while the callback supplies length
            // first.
            var info = new TelmeNiaDeviceInfo(macAddr, width, length, pressureRange);
            OnDeviceInfo?.Invoke(info);
        }
        private void ProgressCallbackForBreakConnectedHandler()
        {
            OnAPDeviceDisconnected?.Invoke();
        }

        /// <summary>
        /// These four commands return the interop's status code unchanged, without interpreting it.
        /// </summary>
        public int ConnectAP()
        {
            var result = WritePadInterop.connectDevice();
            return result;
        }
        public int DisconnectAP()
        {
            var result = WritePadInterop.disconnectDevice();
            return result;
        }
        public int StartRouting()
        {
            var result = WritePadInterop.startRouting();
            return result;
        }
        public int StopRouting()
        {
            var result = WritePadInterop.stopRouting();
            return result;
        }
        /// <summary>
        /// 注册板子MAC地址
        /// </summary>
        /// <param name="macAddress"></param>
        public void RegisterWritePadMacAddress(string macAddress)
        {
            lock (this)
            {
                // Bytes other than 0-9, A-F and '-' are skipped. Lowercase hex digits and ':'
                // separators are therefore dropped, and counting carries on across skipped
                // characters.
                byte[] arrData = Encoding.Default.GetBytes(macAddress);
                int iCount = 0;
                // Index 17 is never written, so it stays zero and terminates the 17-character
                // string the interop reads from arrAddress[0].
                byte[] arrAddress = new byte[18];//假设MAC地址都按大写的16进制表示
                for (int i = 0; i < arrData.Length; i++)
                {
                    if (arrData[i] >= '0' && arrData[i] <= '9'
                     || arrData[i] >= 'A' && arrData[i] <= 'F'
                     || arrData[i] == '-')
                    {
                        arrAddress[iCount] = arrData[i];
                        iCount++;
                    }
                    // Example: "AA-BB-CC-DD-EE-FF;11-22-33-44-55-66" keeps 34 characters and
                    // registers two addresses, with the ';' skipped. A trailing run shorter than
                    // 17 is not registered. The buffer is reused, and each new address overwrites
                    // all 17 bytes.
                    if (iCount == 17)//当再找到一个MAC地址时，就注册
                    {
                        WritePadInterop.addAuthorizedMacAddr(ref arrAddress[0]);
                        iCount = 0;//继续寻找下一个MAC地址
                    }
                }
            }
        }
        /// <summary>
        /// 删除板子mac地址
        /// </summary>
        /// <param name="macAddress"></param>
        public void DeleteWritePadMacAddress(string macAddress)
        {
            // Unlike registration, the string is passed as given with no filtering. An empty
            // string passes only the terminating zero.
            WritePadInterop.deleteAuthorizedMacAddr(ref Encoding.Default.GetBytes(macAddress + "\0")[0]);
        }
        /// <summary>
        /// 搜索在线设备
        /// </summary>
        public void SearchOnlineDevice()
        {
            // Nothing is returned; any reply has to arrive through the registered callbacks.
            WritePadInterop.getOnlineDeviceState();
        }
        /// <summary>
        /// 获取板子的长、宽、压力范围、屏幕尺寸
        /// </summary>
        public bool GetDeviceInfo(string mac)
        {
            // The "\0" makes a zero-terminated byte string, and the interop receives a reference
            // to its first byte. Only a positive result counts as success, so zero and negative
            // codes both return false. Device sizes are not returned here; the data-range handler
            // raises them as OnDeviceInfo.
            var result = WritePadInterop.getA4DeviceInfo(ref Encoding.Default.GetBytes(mac + "\0")[0]);
            return result > 0;
        }

        /// <summary>
        /// 显示选择题
        /// </summary>
        /// <param name="quesstionNum">题号</param>
        /// <param name="type">
        /// (1)iMultiChoice = -1;  //题号显示未定（多选）
        /// (2)iMultiChoice = -2;    //显示'T'或'F'
        /// (3)iMultiChoice = -3;  //显示'1'题号显示未定
        /// (4)iMultiChoice = -4;  //题号显示未定(简答题)
        /// (5)iMultiChoice = -5;  //结束圈点选择题
        /// (6)iMultiChoice = -6;  //结束⊙选择题
        /// </param>
        /// <param name="macAddress">mac地址</param>
        public void SendQuestion(int quesstionNum, int type, string macAddress, int defaultSelect = 0)
        {
            // The command runs on the thread pool and this method returns before it is issued. Its
            // order relative to EndQuestion or another SendQuestion for the same pad is therefore
            // not fixed.
            _ = Task.Run(() =>
              {
                  var mac = Encoding.Default.GetBytes(macAddress + "\0");
                  int iData = defaultSelect; //默认为0时不选择ABCD，为1时选择A，以此类推
                  // The values are copied into locals and passed by ref, so anything the interop
                  // writes back stays inside the task.
                  int num = quesstionNum;
                  int iType = type;
                  WritePadInterop.turnonMultiChoiceV3(ref mac[0], ref num, ref iType, ref iData);
              });
        }
        /// <summary>
        /// 关闭发题目
        /// </summary>
        /// <param name="macAddress"></param>
        public void EndQuestion(string macAddress)
        {
            // Unlike SendQuestion, this runs on the calling thread.
            WritePadInterop.turnoffMultiChoiceV3(ref Encoding.Default.GetBytes(macAddress + "\0")[0]);
        }
    }
}
