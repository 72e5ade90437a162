/*
 * Answers command "60" requests about the answer base station for the session given at
 * construction. A heartbeat (cmd 1) and a device-count request (cmd 3) reply with status through
 * QuickSendHelper. Mode setting (cmd 2) updates the cached usage type and saves it, and binding
 * (cmd 4) publishes the binding model.
 */
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.AnswerAdapter.Models;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLesson.Common.Helpers;
using Newtonsoft.Json;
using System;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class AnswerAdpterInfoCommandHandler : BaseCommandHandler
    {
        private K12SocketSession session;
        public AnswerAdpterInfoCommandHandler(K12SocketSession session)
            : base("60")
        {
            this.session = session;
        }
        public override void Handle(string json)
        {
            //获取答题处理器信息
            var model = JsonConvert.DeserializeObject<PadBasicModel>(json);
            //心跳
            if (model.cmd == 1)
            {
                QuickSendHelper.SendAdapterBaseStatus(1, session);
            }
            //设置模式
            else if (model.cmd == 2)
            {
                var obj = JsonConvert.DeserializeObject<PadBasicModel<dynamic>>(json);
                // The dynamic data is a Json.NET JObject, so ContainsKey and the indexer are
                // JObject members.
                if (obj.data.ContainsKey("UsageType"))
                {
                    int cvt = 1;
                    // int.TryParse sets cvt to 0 when parsing fails, so an unparsable UsageType
                    // becomes type 0, not the initial 1.
                    int.TryParse(obj.data["UsageType"].ToString(), out cvt);
                    CacheDataFactory.Type = (Data.Dto.Models.PCUsageType)cvt;
                    // The cache is updated first and the same value is then saved to the customer
                    // settings.
                    CustomerSettingManager.SetUsageType(CacheDataFactory.Type);
                }
            }
            //获取设备数量
            else if (model.cmd == 3)
            {
                QuickSendHelper.SendAdapterBaseStatus(3, session);
            }
            else if (model.cmd == 4)
            {
                //绑定对应答题器基站的隔空答题 
                var obj = JsonConvert.DeserializeObject<PadBasicModel<BindAdapterModel>>(json);
                EventBusManager.Instance.Publish(obj.data);
            }
        }
    }
}
