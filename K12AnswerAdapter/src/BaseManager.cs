/*
 * Manages one USB HID answer-pad base through a lazily created singleton. Open loads a font
 * library file, configures the port, hooks its events and starts a background resend thread.
 * Incoming reports are validated, decoded and used to mark queued commands as acknowledged, and
 * callers are notified through the replaceable handlers. The resend thread visits one entry of
 * QueueSendCmd per pass and resends, times out or drops it, and resends ActionCommand on passes
 * where no queued command went out. QueueSendCmd is shared by the receive path and the resend
 * thread, and both take a lock on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using K12AnswerAdapter.Hid;
using K12AnswerAdapter;
using System.Windows.Forms;

namespace K12AnswerAdapter
{
    public class BaseManager
    {
        private static readonly object lockHelper = new object();
        /// <summary>
        /// Volatile, so the double-checked read in GetInstance sees a fully constructed instance
        /// once it is published.
        /// </summary>
        private static volatile BaseManager _instance = null;
        private UsbHidPort usbHidPort;
        private CommandManager _cmdManager;

        /// <summary>
        /// Set true on arrival and false on removal, but the public setter lets callers overwrite
        /// it as well.
        /// </summary>
        private bool _usbConnected = false;

        #region properties
        private bool IsNewDevice { get; set; }

        public bool UsbConnected
        {
            get { return _usbConnected; }
            set { _usbConnected = value; }
        }

        /// <summary>
        /// Last nonzero pack number seen in a data report, used to drop repeated reports. A report
        /// without a pack number resets it to 0.
        /// </summary>
        private short packNumber = 0;

        /// <summary>
        /// Keyed by cmd: SetRepeateCmdInfo updates an existing entry rather than adding a second
        /// one, so each cmd appears at most once.
        /// </summary>
        internal List<RepeateCmd> _repeateCmds = new List<RepeateCmd>();

        /// <summary>
        /// Commands waiting for acknowledgement. The resend thread rotates entries from head to
        /// tail, and ConfirmReceive marks them IsOk so the thread can dequeue them.
        /// </summary>
        internal Queue<CommandInfo> QueueSendCmd = new Queue<CommandInfo>();

        /// <summary>
        /// A single command resent on its own schedule until its send count reaches MaxSentCound.
        /// It is not looked at by ConfirmReceive.
        /// </summary>
        internal CommandInfo ActionCommand = null;

        /// <summary>
        /// Whole contents of gbk.dzk, filled by Open before the port is created.
        /// </summary>
        internal byte[] FontLib;

        /// <summary>
        /// 重複發送次數
        /// </summary>
        private int _repeatSendCount = 5;

        /// <summary>
        /// 重複發送時間
        /// </summary>
        private int _repeatSendTime = 200;

        /// <summary>
        /// 測答器本身是可以下發多筆指令，但是編碼時，已經做了轉換成單筆，導致無法使用測答器性能，為了提升效率，試題一次傳送量大幅上傳，但是軟體執照次數不能過多，需要根據講師機螢幕性能調整測試
        /// </summary>
        private int _turnSendCount = 10;

        /// <summary>
        /// 一次傳送多比試題時間
        /// </summary>
        private int _turnSendTime = 100;


        public int RepeatSendCount
        {
            get { return _repeatSendCount; }
            set { _repeatSendCount = value; }
        }

        public int RepeatSendTime
        {
            get { return _repeatSendTime; }
            set { _repeatSendTime = value; }
        }

        public int TurnSendCount
        {
            get { return _turnSendCount; }
            set { _turnSendCount = value; }
        }

        public int TurnSendTime
        {
            get { return _turnSendTime; }
            set { _turnSendTime = value; }
        }

        #endregion

        /// <summary>
        /// Only builds the resend thread. It is started in Open, so nothing is resent before Open
        /// succeeds.
        /// </summary>
        private BaseManager()
        {
            _repeatThread = new Thread(new ThreadStart(RepeatSendCmd));
            _repeatThread.IsBackground = true;
        }

        /// <summary>
        /// Double-checked locking: the lock is only taken while no instance exists, and the second
        /// check stops two racing threads from each creating one.
        /// </summary>
        public static BaseManager GetInstance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new BaseManager();
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// 設置設備版本
        /// </summary>
        /// <param name="isNewDevice"></param>
        public void SetNewDefice(bool isNewDevice)
        {
            IsNewDevice = isNewDevice;
        }

        /// <summary>
        /// 测答器控制指令内部函数仲裁
        /// </summary>
        /// <returns></returns>
        public bool Open()
        {
            // A created port means an earlier Open has already succeeded. Returning here also
            // keeps the resend thread from being started twice.
            if (usbHidPort != null)
            {
                return true;
            }

            #region 读GBK字库

            String fileLubPath = AppDomain.CurrentDomain.BaseDirectory + "/" + "gbk.dzk";

            FileStream fs = null;
            try
            {
                // The font file is read from the application folder.
                fs = new FileStream(fileLubPath, FileMode.Open, FileAccess.Read);
                FontLib = new byte[fs.Length];
                fs.Read(FontLib, 0, FontLib.Length);
            }
            catch (IOException ioe)
            {
                LogerHelper.Error("BaseManager->Open", ioe.ToString());
                // The port is not created on failure, so a later call to Open tries the file
                // again. FileNotFoundException is an IOException and ends up here as well.
                return false;
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }

            #endregion
            // The HID port matches devices by this vendor/product id pair and preferred interface.
            usbHidPort = new UsbHidPort();
            usbHidPort.VendorId = 0x483;
            usbHidPort.ProductId = 0x5750;
            usbHidPort.PreferredInterface = 256;
            usbHidPort.OnSpecifiedDeviceArrived += new EventHandler(UsbHidPort_OnSpecifiedDeviceArrived);
            usbHidPort.OnSpecifiedDeviceRemoved += new EventHandler(UsbHidPort_OnSpecifiedDeviceRemoved);
            usbHidPort.OnDataSent += new EventHandler(UsbHidPort_OnDataSent);
            usbHidPort.OnDataRecieved += new DataRecievedEventHandler(UsbHidPort_OnDataRecieved);
            // The notifier passes device-change window messages to
            // DeviceChangeNotifier_DeviceNotify, which lets the port raise its arrival and removal
            // events.
            DeviceChangeNotifier.Start(usbHidPort);
            DeviceChangeNotifier.DeviceNotify += new DeviceChangeNotifier.DeviceNotifyDelegate(DeviceChangeNotifier_DeviceNotify);
            _repeatThread.Start();
            return true;
        }

        public bool Close()
        {
            return true;
        }

        #region USB操纵
        private void UsbHidPort_OnSpecifiedDeviceArrived(object sender, EventArgs e)
        {
            _usbConnected = true;
            if (_deviceChangedHandler != null)
            {
                _deviceChangedHandler(BaseStatus.BASE_STATUS_ARRIVED);
            }
        }

        private void UsbHidPort_OnSpecifiedDeviceRemoved(object sender, EventArgs e)
        {
            _usbConnected = false;
            if (_deviceChangedHandler != null)
            {
                _deviceChangedHandler(BaseStatus.BASE_STATUS_REMOVED);
            }
        }

        private void UsbHidPort_OnDataSent(object sender, EventArgs e)
        {
        }

        public void UsbHidPort_OnDataRecieved(object sender, DataRecievedEventArgs args)
        {
            byte[] data = args.data;
            // The raw report goes to the back-data handler with 1 before any validation, so
            // callers see malformed packets too. BackSendData uses 0 for outgoing data.
            if (_backDataHandler != null)
                _backDataHandler(data, 1);
            // A report shorter than 13 bytes cannot hold the fixed header, count, checksum and
            // trailer, so it is reported as RES_ERR.
            if (data.Length < 13)
            {
                ResponseData(ResponseStatus.RES_ERR, new BaseModel { ResultData = data });
                return;
            }

            if (data[0] != 0xA0 || data[1] != 0xE0)//指令有误
            {
                ResponseData(ResponseStatus.RES_ERR, new BaseModel { ResultData = data });
                return;
            }

            // Layout: [0..1] header, [2..7] 6-byte address, [8] payload length N, [9..8+N]
            // payload, [9+N] check byte, [10+N..11+N] trailer.
            byte[] macAddress = data.Skip(2).Take(6).ToArray();

            int dataCount = Convert.ToInt32(data[8]);

            // The declared length must fit. For example, N = 3 needs at least 15 bytes: payload at
            // 9..11, check at 12, trailer at 13..14.
            if (data.Length < 12 + dataCount)//命令交错或包有误
            {
                ResponseData(ResponseStatus.RES_ERR, new BaseModel { ResultData = data });
                return;
            }
            byte[] cmdData = data.Skip(9).Take(dataCount).ToArray();
            byte check = data.Skip(9 + dataCount).Take(1).First();
            // The checksum covers the length byte plus the payload (bytes 8..8+N), not the header
            // or address.
            byte[] checkData = data.Skip(8).Take(1 + dataCount).ToArray();

            CRC8Calc crc8 = new CRC8Calc(CRC8_POLY.CRC8_CCITT);
            byte checkOut = crc8.Checksum(checkData);
            if (checkOut != check)
            {
                ResponseData(ResponseStatus.RES_ERR, new BaseModel { ResultData = data });
                return;
            }
            if (data[10 + dataCount] != 0xDE || data[11 + dataCount] != 0xAF)
            {
                ResponseData(ResponseStatus.RES_ERR, new BaseModel { ResultData = data });
                return;
            }

            // Decoded before branching, so ACK and data reports both reach the receive handler
            // with the analyzed model.
            BaseModel analyResult = AnalyzeCommond.Analyza_BASE_CMD(macAddress, cmdData, IsNewDevice);

            // For an acknowledgement, payload[1] is the acknowledged command and the remaining
            // bytes are extra data that ConfirmReceive compares for command 0x0C.
            if (cmdData[0] == 0xFF)//1 ACK_OK 确认
            {
                ConfirmReceive(macAddress, cmdData[1], cmdData.Skip(2).ToArray());
                ResponseData(ResponseStatus.RES_ACKO, analyResult);
                return;
            }

            // A negative acknowledgement is passed on but does not mark any queued command, so it
            // stays queued for resending.
            if (cmdData[0] == 0xFE)//2 ACK_ERR 否认
            {
                ResponseData(ResponseStatus.RES_ACKE, analyResult);
                return;
            }
            // A data report counts as confirmation of queued commands whose Cmd equals its first
            // payload byte.
            ConfirmReceive(macAddress, cmdData[0]);
            //3 DATA
            short backPackNumber = data.Length >= 11 + dataCount + 3 ? BitConverter.ToInt16(data.Skip(11 + dataCount + 1).Take(2).ToArray(), 0) : (short)0;
            // The pack number is read in the machine's byte order from bytes 12+N and 13+N, and
            // only when the report is at least 14+N bytes long. A nonzero number equal to the
            // previous one is treated as a duplicate and not reported, but the confirmation above
            // has already been applied.
            if (backPackNumber != 0)
            {
                if (backPackNumber == packNumber)
                {
                    return;
                }
            }
            packNumber = backPackNumber;

            ResponseData(ResponseStatus.RES_DATA, analyResult);
        }
        private void ResponseData(ResponseStatus status, BaseModel model)
        {
            if (_receiveDataHandler != null)
            {
                _receiveDataHandler(status, model);
            }
        }
        #endregion

        private void DeviceChangeNotifier_DeviceNotify(Message msg)
        {
            // Let the USB HID port try to parse the message
            usbHidPort.ParseMessages(ref msg);
        }

        /// <summary>
        /// 根据传入命令参数再次更新本地重发的参数
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="sendCount"></param>
        /// <param name="waitTime"></param>
        public void SetRepeateCmdInfo(byte cmd, int sendCount, int waitTime)
        {
            // Updates the count and wait of the entry for cmd, or appends a new entry.
            var oldCmdInfo = _repeateCmds.FirstOrDefault(p => p.cmd == cmd);
            if (oldCmdInfo != null)
            {
                oldCmdInfo.SendCount = sendCount;
                oldCmdInfo.WaitTime = waitTime;
            }
            else
            {
                RepeateCmd cmdInfo = new RepeateCmd
                {
                    cmd = cmd,
                    SendCount = sendCount,
                    WaitTime = waitTime
                };
                _repeateCmds.Add(cmdInfo);
            }
        }

        /// <summary>
        /// 刪除指定的重發Array
        /// </summary>
        /// <param name="cmds"></param>
        public void DeleteRepeateCmdInfo(byte[] cmds)
        {
            // Command values that have no entry are ignored.
            foreach (var cmd in cmds)
            {
                var cmdInfo = _repeateCmds.FirstOrDefault(p => p.cmd == cmd);
                if( cmdInfo !=null)
                {
                    _repeateCmds.Remove(cmdInfo);
                }
            }
        }

        #region 连接状态 回调处理

        private event DeviceChangedHandler _deviceChangedHandler;

        /// <summary>
        /// With isCover true every earlier subscriber is dropped before handler is added. With
        /// false it is added alongside them. The two other Set methods behave the same way.
        /// </summary>
        public void SetDeviceChangedHandler(DeviceChangedHandler handler, bool isCover = true)
        {
            //重写委托函数
            if (isCover)
            {
                _deviceChangedHandler = null;
            }
            _deviceChangedHandler += handler;
        }

        public void RemoveDeviceChangedHandler(DeviceChangedHandler handler)
        {
            _deviceChangedHandler -= handler;
        }
        #endregion

        #region 芯片查询接收数据回执

        private event BackDataHandler _backDataHandler;

        public void SetBackDataHandler(BackDataHandler handler, bool isCover = true)
        {
            //重写委托函数
            if (isCover)
            {
                _backDataHandler = null;
            }
            _backDataHandler += handler;

        }

        public void RemoveBackDataHandler(BackDataHandler handler)
        {
            _backDataHandler -= handler;
        }
        #endregion

        #region USB返回数据处理

        private event ReceiveDataHandler _receiveDataHandler;

        public void SetReceiveDataHandler(ReceiveDataHandler handler, bool isCover = true)
        {
            //重写委托函数
            if (isCover)
            {
                _receiveDataHandler = null;
            }
            _receiveDataHandler += handler;
        }

        public void RemoveReceiveDataHandler(ReceiveDataHandler handler)
        {
            _receiveDataHandler -= handler;
        }

        #endregion

        #region  指令管理器

        public CommandManager GetCommandManager()
        {
            if (_cmdManager == null)
            {
                // Created on first call and reused afterwards. It receives the value usbHidPort
                // holds at that first call.
                _cmdManager = new CommandManager(usbHidPort, this);
            }
            return _cmdManager;
        }
        #endregion



        private void ConfirmReceive(byte[] address, byte cmd, byte[] data = null)
        {
            // Locks the same queue object as the resend thread, so IsOk updates don't overlap its
            // peek and rotate steps.
            lock (QueueSendCmd)
            {
                var datas = from q in QueueSendCmd where q.Cmd == cmd select q;

                foreach (var item in datas)
                {
                    // For 0x0C the acknowledgement data must equal bytes 10..11 of the sent
                    // command and the address must match. Only the first such entry is marked.
                    if (cmd == 0x0C)
                    {
                        var d1 = item.CmdArray.Skip(10).Take(2).ToArray();
                        if (Common.CompareBytes(data, d1) && Common.CompareBytes(address, item.DeviceAddress))
                        {
                            item.IsOk = true;
                            break;
                        }
                    }
                    else if (cmd == 0x0E || cmd == 0x0F || cmd == 0x20)//跳转命令 无指定目标mac地址
                    {
                        // These commands are confirmed without an address check, and only the
                        // first queued one with that Cmd is marked.
                        item.IsOk = true;
                        break;
                    }
                    else
                    {
                        // Any other command marks every matching entry whose address matches or
                        // that has no target address, since the loop does not stop.
                        if (item.DeviceAddress == null || Common.CompareBytes(address, item.DeviceAddress))
                        {
                            item.IsOk = true;
                        }
                    }

                }
            }

        }

        #region 指令重发系統

        internal Thread _repeatThread;

        /// <summary>
        /// Runs forever on a background thread, so it does not keep the process alive.
        /// </summary>
        private void RepeatSendCmd()
        {
            while (true)
            {
                bool isActionNull = false;//意行指令是否為空

                // Count is read before the lock is taken. The head is then read again under the
                // lock.
                if (QueueSendCmd.Count > 0)
                {
                    //头指针在最前面
                    lock (QueueSendCmd)
                    {
                        CommandInfo cmdInfo = QueueSendCmd.Peek();
                        // Confirmed entries are only removed when they reach the head, so a
                        // confirmed entry waits for its turn in the rotation.
                        if (cmdInfo.IsOk)     //发送完成 移出队列
                        {
                            QueueSendCmd.Dequeue();

                        }
                        else
                        {
                            // The count check runs before the wait check, so once the last allowed
                            // send is out, the next time the entry reaches the head it is reported
                            // as RES_TIMEOUT. Command 0x23 is also timed out once more than 2
                            // seconds have passed since StartTime. The reported Cmd and address
                            // are taken from bytes 9 and 2..7 of the sent array.
                            if (cmdInfo.SendCount >= cmdInfo.MaxSentCound
                                || (cmdInfo.Cmd == 0x23 && cmdInfo.StartTime.AddSeconds(2).CompareTo(DateTime.Now) < 0))
                            {
                                ResponseData(ResponseStatus.RES_TIMEOUT, new BaseModel
                                {
                                    Cmd = cmdInfo.CmdArray[9],
                                    MacAddress = cmdInfo.CmdArray.Skip(2).Take(6).ToArray(),
                                    Status = true
                                });
                                QueueSendCmd.Dequeue();
                            }
                            else
                            {
                                // Resent only when WaitTime has passed since the last send. For
                                // example, SendTime T with WaitTime 200 becomes due at T+200 ms.
                                if (DateTime.Now.CompareTo(cmdInfo.SendTime.AddMilliseconds(cmdInfo.WaitTime)) >= 0)
                                {
                                    //执行发送
                                    cmdInfo.SendCount++;
                                    cmdInfo.SendTime = DateTime.Now;

                                    GetCommandManager().SendCommand(cmdInfo.CmdArray, false);

                                    // Sent or not, the head moves to the tail, so each pass
                                    // examines one entry and the queue is cycled through over
                                    // successive passes.
                                    QueueSendCmd.Enqueue(QueueSendCmd.Dequeue()); //往队列尾部添加一个新的指令
                                    isActionNull = true;

                                }
                                else
                                {
                                    //将队列切换 从队首切换到队尾
                                    QueueSendCmd.Enqueue(QueueSendCmd.Dequeue());
                                }
                            }
                        }
                    }
                }

                // ActionCommand is resent only on passes where no queued command was sent.
                if (!isActionNull)
                {
                    SendActionRepeate();
                }
                // A 1 ms pause between passes sets the pace at which the queue is cycled.
                Thread.Sleep(1);//1ms 重复发送最佳速度限制
            }
        }

        /// <summary>
        /// 重發動作指令
        /// </summary>
        private void SendActionRepeate()
        {
            // The command is cleared once its send count reaches MaxSentCound. No timeout is
            // reported for it and it does not wait for an acknowledgement.
            if (ActionCommand != null)
            {
                if (ActionCommand.SendCount >= ActionCommand.MaxSentCound)
                {
                    ActionCommand = null;
                }
                else
                {
                    if (DateTime.Now.CompareTo(ActionCommand.SendTime.AddMilliseconds(ActionCommand.WaitTime)) >= 0)
                    {
                        ActionCommand.SendCount++;
                        ActionCommand.SendTime = DateTime.Now;

                        GetCommandManager().SendCommand(ActionCommand.CmdArray, false);

                    }
                }
            }
        }

        #endregion

        #region 發送數據返回
        /// <summary>
        /// Outgoing bytes go to the same back-data handler as received ones, tagged 0 instead of 1.
        /// </summary>
        internal void BackSendData(byte[] data)
        {
            if (_backDataHandler != null)
                _backDataHandler(data, 0);
        }
        #endregion
    }
}
