using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Utility.NetWork;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SuperSocket.SocketBase;
using System;
using K12SmartLesson.Common.Helpers;
using DataCache = K12SmartLessonForPad.Data.Dto.DataCache;
namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class LockPadScreenCommandHandler : BaseCommandHandler
    {
        public LockPadScreenCommandHandler()
            : base(MsgTypes.LockPadScreenCommand)
        { 
        }

        public override void Handle(string json)
        {
            var data = JsonConvert.DeserializeObject(json) as JObject;
            if (data == null)
            {
                return;
            }
            string kid = string.Empty;
            if (data["Kid"] !=null)
            {
                kid = data["Kid"].ToString();
            }

            DataCache.CacheStatus.ScreenStatus = data["Type"].ToString() == "O" ? ScreenStatusConstants.Unlocked : ScreenStatusConstants.Locked;

            var respondMsg = PackageHelper.MessageToBytes(string.Format(K12ResponseModel.ScreenStatus, DataCache.CacheStatus.ScreenStatus), MsgTypes.LockPadScreenCommand);
                      
            if (string.IsNullOrWhiteSpace(kid))
            {
                K12SessionFactory.SendMessageAllClient(respondMsg);
            }
            else
            {
                K12SessionFactory.SendMessageByKid(kid, respondMsg);
            }
        }

        protected override void SendToServer(string json)
        {
            WebSocketManager.Instance.AddMessage(this.Name, json);
        }
    }
}
