/*
 * Wraps the device library's BaseManager as a lazily created singleton. Its constructor registers
 * callbacks that re-raise device-change, received-data and back-data notifications as this class's
 * events, sets repeat settings for three commands and opens the device. Send turns build failures
 * into messages instead of transmitting, and both resend methods transmit the command held in
 * _backCommond.
 */
using K12AdapterLibrary.DataCache;
using K12SmartLessonForPad.EventBus;
using K12AdapterLibrary.Models;
using K12AdapterLibrary.Models.EventModel;
using K12AnswerAdapter;
using System;

namespace K12AdapterLibrary.AnswerAdapter
{
    public class K12DeviceManager
    {
        /// <summary>
        /// Assigned in the private constructor, so it stays null until Instance is first read.
        /// </summary>
        public static BackCommond _backCommond = null;

        static K12DeviceManager _instance;

        static object _lock = new object();


        public event Action<BaseStatus> OnDeviceChanged;
        public event Action<ResponseStatus, BaseModel> OnReceivedData;

        public event Action<byte[],int> OnBackData;

        private K12DeviceManager()
        {

            _backCommond = new BackCommond();

            manager = BaseManager.GetInstance();
            // Handlers are registered before Open, so notifications raised once the device is open
            // reach these events.
            manager.SetDeviceChangedHandler(this.OnDeviceChangedHandler, true);
            manager.SetReceiveDataHandler(this.OnReceiveDataHandler, true);
            manager.SetBackDataHandler(this.OnBackDataHandler, true);
            //设置问题重发数
            manager.SetRepeateCmdInfo(0x23, 30,60);
            manager.SetRepeateCmdInfo(0x0B, 3, 3000);
            manager.SetRepeateCmdInfo(0x0C, 3, 5000);

            manager.SetNewDefice(true);
            manager.Open();
        }

        public BaseManager manager { get; private set; }

        public static K12DeviceManager Instance
        {
            get
            {
                // The first read creates the manager, which opens the device.
                if (_instance == null)
                {
                    _instance = new K12DeviceManager();
                }
                return _instance;
            }
        }

        private void OnDeviceChangedHandler(BaseStatus status)
        {
            OnDeviceChanged?.Invoke(status);
        }

        private void OnReceiveDataHandler(ResponseStatus status, BaseModel model)
        {
            OnReceivedData?.Invoke(status, model);
        }

        private void OnBackDataHandler(byte[] data,int flag)
        {
            OnBackData?.Invoke(data, flag);
        }

        /// <summary>
        /// 发送基站指令
        /// </summary>
        /// <param name="status"></param>
        /// <param name="data"></param>
        /// <param name="isRepeat"></param>
        /// <returns></returns>
        public string Send(BulidCmdStatus status, byte[] data, bool isRepeat = true)
        {
            // A non-empty message means the status was a build failure: the message is returned
            // and nothing is sent. For example, CMD_BASE_DISCONNECTED returns the not-connected
            // text, while CMD_OK sends the data and returns SendCommand's result.
            string remark = string.Empty;
            remark = StatusMapStr(status);

            if (string.IsNullOrEmpty(remark))
            {
                remark = manager.GetCommandManager().SendCommand(data, isRepeat);
            }

            return remark;
        }

        private string StatusMapStr(BulidCmdStatus status)
        {
            string remark = string.Empty;
            if (status == BulidCmdStatus.CMD_BASE_DISCONNECTED)
            {
                remark = "基站没有连接";
            }
            else if (status == BulidCmdStatus.CMD_ERROR_ADDRESS)
            {
                remark = "发送地址错误";
            }
            else if (status == BulidCmdStatus.CMD_ERROR_DATA)
            {
                remark = "发送数据格式错误";
            }
            else
            {
                remark = string.Empty;
            }
            return remark;
        }


        /// <summary>
        /// 心跳包 后会调用此方法
        /// 推送数据到设备 如没有缓存的数据 不会做任何业务处理
        /// </summary>
        /// <param name="macAddress">物理地址</param>
        public void RepeateSend(byte[] macAddress)
        {
            // Nothing is resent unless _backCommond is marked for repeating.
            if (_backCommond.IsRepeate)
            {
                //只触发没有提交答案的
                var session = K12AnwerAdapterSessionFactory.GetSession(macAddress);
                // GetSession also registers a heartbeat. The resend is skipped only when the
                // session exists, the current question's WorkName equals the stored one, the
                // stored type is GatherAnswer or Question, and the student has answered. Every
                // other case, including an unknown handset, is resent.
                if (session != null)
                {
                    if (QuestionCache.CurrentQuestion != null && QuestionCache.CurrentQuestion.WorkName == _backCommond.WorkName)
                    {
                        if (_backCommond.Type == BackCommond.BackCommondType.GatherAnswer || _backCommond.Type == BackCommond.BackCommondType.Question)
                        {
                            if (session.IsAnswer)
                            {
                                return;
                            }
                        }
                    }
                }

                // The builder receives a copy, so _backCommond.Commond itself is never passed to
                // it.
                byte[] COMMAND = _backCommond.Commond.Clone() as byte[];
                BulidCmdStatus status;
                byte[] data = BulidCommond.Bulid_CMD_RSCM(out status, ConstantManager.Baddress, COMMAND);
                // The wrapped command goes out only if building succeeded; otherwise it is dropped
                // without a message.
                if (status == BulidCmdStatus.CMD_OK)
                {
                    manager.GetCommandManager().RepeatSendCommand(data);
                }
            }
        }
        /// <summary>
        /// 重发推送
        /// </summary>
        public void PadRepeateSend()
        {
            // CMD_OK maps to no message, so the copy always reaches SendCommand with repeating
            // enabled; the result is discarded.
            byte[] commond = _backCommond.Commond.Clone() as byte[];
            Send(BulidCmdStatus.CMD_OK, commond);
        }
    }
}
