/*
 * Sends 64-byte frames to the base station over USB HID and tracks the ones that may need
 * resending. SendCommand checks the connection, then tells unicast from broadcast by frame bytes
 * 2–7. Unicast frames go out once and, when repeat is on, a CommandInfo copy is queued in
 * BaseManager.QueueSendCmd under a lock, while broadcast frames are resent by a background task.
 * RepeatSendCommand instead keeps a single BaseManager.ActionCommand, and RepeateCmd entries
 * override the default retry count and wait per command id.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace K12AnswerAdapter
{


    // 响应状态
    public class WaitResponse
    {
        // 命令
        public byte Cmd { get; set; }
        // 设备地址
        public byte[] Address { get; set; }
        // 状态 0:无设备匹配，1：有设备匹配
        public int Status { get; set; }
    }

    // 延迟命令
    public class RepeateCmd
    {
        // 命令
        public byte cmd { get; set; }
        // 重发次数
        public int SendCount { get; set; }
        // 等待时间
        public int WaitTime { get; set; }
    }

    // 命令数据
    public class CommandInfo
    {
        // 命令标识
        public byte Cmd { get; set; }
        // 命令
        public byte[] CmdArray { get; set; }
        // 已发送次数
        public int SendCount { get; set; }
        // 发送完成
        public bool IsOk { get; set; }
        // 发送时间
        public DateTime SendTime { get; set; }
        // 第一次发送时间
        public DateTime StartTime { get; set; }
        // 收发送地址
        public byte[] DeviceAddress { get; set; }
        // 允许发送最大值
        public int MaxSentCound { get; set; }
        // 延迟时间
        public int WaitTime { get; set; }
    }

    public class CommandManager
    {
        private Hid.UsbHidPort _usbHidPort;
        private BaseManager _baseManager;

        internal CommandManager(Hid.UsbHidPort usbHidPort,BaseManager baseManager)
        {
            this._usbHidPort = usbHidPort;
            this._baseManager = baseManager;
        }

        /// <summary>
        /// On first use this creates ActionCommand with SendCount 0 and SendTime DateTime.MinValue.
        /// When one already exists, only SendCount and IsOk are reset, so its CmdArray and limits
        /// stay as they were.
        /// </summary>
        public void RepeatSendCommand(byte[] command)
        {
            if (_baseManager.ActionCommand == null)
            {
                _baseManager.ActionCommand = new CommandInfo()
                {
                    CmdArray = command,
                    SendCount = 0,
                    SendTime = DateTime.MinValue,
                    MaxSentCound = _baseManager.TurnSendCount,
                    WaitTime = _baseManager.TurnSendTime
                };
            }else
            {
                _baseManager.ActionCommand.SendCount = 0;
                _baseManager.ActionCommand.IsOk = false;
            }
        }

        // 发送数据命令。
        public string SendCommand(byte[] command, bool isRepeat = true)
        {
            // Returns a non-empty message when the station is not connected and an empty string
            // otherwise, even while a broadcast is still being sent in the background.
            if (!_baseManager.UsbConnected)
            {
                return "基站未连接";
            }

            // Bytes 2–7 hold the address written by Common.BuildCommand; only the all-0xFF
            // broadcast address takes the else branch.
            if (!Common.CompareBytes(command.Skip(2).Take(6).ToArray(),ConstantManager.Baddress))
            {
                _baseManager.BackSendData(command);
                this._usbHidPort.SpecifiedDevice.SendData(command);
                if (isRepeat)
                {
                    // Queued only after the first write, which is why AddCmdQueue starts SendCount
                    // at 1.
                    this.AddCmdQueue(command);
                }
            }
            else
            {
                // 广播发送 3次
                int count = 3; 
                int waitTime = 1000;
                // Broadcasts are never queued. The task sends at most three times, 1000 ms apart,
                // or once when isRepeat is false, and there is no sleep after the last send.
                Task.Factory.StartNew(() => 
                {
                    for (int i = 0; i < count; i++)
                    {
                        _baseManager.BackSendData(command);
                        this._usbHidPort.SpecifiedDevice.SendData(command);
                        // 如果不需要重发，则退出
                        if (!isRepeat)
                        {
                            break;
                        }
                        if (i < count - 1)
                        {
                            Thread.Sleep(waitTime);
                        }
                    }
                });
            }            
            return string.Empty;
        }

        /// <summary>
        /// Byte 9 is the second payload byte, because BuildCommand writes the payload from byte 8.
        /// Cloning keeps the queued frame independent of later changes to the caller's array.
        /// </summary>
        private CommandInfo AddCmdQueue(byte[] command)
        {
            var cmdInfo = new CommandInfo()
            {
                Cmd = SendCmdMapper(command[9]),
                CmdArray = command.Clone() as byte[],
                SendCount = 1,
                IsOk = false,
                DeviceAddress = command.Skip(2).Take(6).ToArray(),
                SendTime = DateTime.Now,
                StartTime = DateTime.Now,
                MaxSentCound = _baseManager.RepeatSendCount,
                WaitTime = _baseManager.RepeatSendTime
            };
            // An entry in _repeateCmds that matches the raw command byte, not the mapped one,
            // replaces the default RepeatSendCount and RepeatSendTime; with duplicates the first
            // entry wins.
            var find=_baseManager._repeateCmds.FirstOrDefault(p=>p.cmd==command[9]);
            if (find != null)
            {
                cmdInfo.MaxSentCound = find.SendCount;
                cmdInfo.WaitTime = find.WaitTime;
            }

            lock (_baseManager.QueueSendCmd)
            {
                _baseManager.QueueSendCmd.Enqueue(cmdInfo);
            }

            return cmdInfo;
        }

        /// <summary>
        /// Turns the outgoing command byte into the id stored in CommandInfo.Cmd. Some ids map to
        /// themselves and others shift, e.g. 0x0D to 0x0E, 0x10 to 0x11, 0x00 to 0x22 and 0x21 to
        /// 0x00. Unlisted ids such as 0x03, 0x08 or 0x0A fall through to 0, the same value 0x21
        /// gives.
        /// </summary>
        private byte SendCmdMapper(byte cmd)
        {
            byte result = 0;

            if (cmd == 0xff)
                result = 0xff;
            else if (cmd == 0xfe)
                result = 0xfe;
            else if (cmd == 0x00)
                result = 0x22;
            else if (cmd == 0x01)
                result = 0x01;
            else if (cmd == 0x02)
                result = 0x03;
            else if (cmd == 0x04)
                result = 0x04;
            else if (cmd == 0x05)
                result = 0x06;
            else if (cmd == 0x07)
                result = 0x07;
            else if (cmd == 0x09)
                result = 0x09;
            else if (cmd == 0x0B)
                result = 0x0B;
            else if (cmd == 0x0C)
                result = 0x0C;
            else if (cmd == 0x0D)
                result = 0x0E;
            else if (cmd == 0x0F)
                result = 0x0F;
            else if (cmd == 0x10)
                result = 0x11;
            else if (cmd == 0x12)
                result = 0x12;
            else if (cmd == 0x15)
                result = 0x16;
            else if (cmd == 0x17)
                result = 0x17;
            else if (cmd == 0x19)
                result = 0x19;
            else if (cmd == 0x20)
                result = 0x20;
            else if (cmd == 0x21)
                result = 0x00;
            else if (cmd == 0x23)
                result = 0x23;
            else if (cmd == 0x24)
                result = 0x24;

            return result;
        }
    }
}
