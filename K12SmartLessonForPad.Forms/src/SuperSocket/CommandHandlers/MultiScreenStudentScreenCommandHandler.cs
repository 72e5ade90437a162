using System;
using System.Threading.Tasks;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.EventModels.MultiScreenModel;
using K12SmartLessonForPad.Utility.NetWork;
using Newtonsoft.Json;
using SuperSocket.SocketBase;
using K12SmartLesson.Common.Helpers;
namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 处理平板接收到的kid终端截图消息,判定是否需要发送给应用客户端
    /// </summary>
    public class MultiScreenStudentScreenCommandHandler : BaseCommandHandler
    {
        private K12SocketSession _session;
        public MultiScreenStudentScreenCommandHandler(K12SocketSession session)
            : base(MsgTypes.MultiStudentScreen)
        {
            this._session = session;
        }

        public override void Handle(string json)
        {
            Task.Run(() =>
            {
                try
                {
                    var basicInfo = JsonConvert.DeserializeObject<PadBasicModel>(json);
                    switch (basicInfo.cmd)
                    {
                        //心跳消息
                        case 0:
                            this._session.HeartBeatTime = DateTime.Now;
                            break;
                        //截图消息
                        case 2:
                            var shotRefreshEventModel = JsonConvert.DeserializeObject<PadBasicModel<MultiScreenShotRefreshEventModel>>(json);
                            PadBasicModel<MultiScreenShotRefreshEventModel> screenModel = new PadBasicModel<MultiScreenShotRefreshEventModel>(2, shotRefreshEventModel.data);
                            K12ApplicationSessionManager.SendMessage(K12ApplicationSessionConstants.APPNAME_MUTLISCREEN, K12ApplicationSessionConstants.CMD_AIDAPPKID,screenModel);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    LoggerManager.LogInstance.Error(ex);
                }                
            });
        }
    }
}
