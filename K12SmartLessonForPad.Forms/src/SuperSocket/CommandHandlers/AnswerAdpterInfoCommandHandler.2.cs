/*
 * Dispatches answer-adapter info messages on the outer cmd. Cmd 1 and 3 reply with a base status
 * over the session given at construction. Cmd 2 stores a usage type in CacheDataFactory and
 * persists it through CustomerSettingManager. Cmd 4 publishes a BindAdapterModel on the event bus.
 * Any other cmd is ignored.
 */
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.AnswerAdapter.Models;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
	/// 答题器基本信息命令处理程序
	/// </summary>
	public class AnswerAdpterInfoCommandHandler : BaseCommandHandler
    {
        /// <summary>
        /// Connection that status replies for cmd 1 and 3 are sent on; it is fixed for the
        /// handler's lifetime.
        /// </summary>
        K12SocketSession session;
        public AnswerAdpterInfoCommandHandler(K12SocketSession session,string name):base(name)
        {
            this.session = session;
        }

        protected override void Handle(string json)
        {
            var model = JsonConvert.DeserializeObject<PadBasicModel>(json);
            switch (model.cmd)
            {
                // 硬件基础设备状态查询
                case 1:
                    // The same helper serves cmd 1 and cmd 3; the cmd number is passed along with
                    // the session.
                    QuickSendHelper.SendAdapterBaseStatus(1, session);
                    break;

                // 使用类型设定
                case 2:
                    var command = JsonConvert.DeserializeObject<PadBasicModel<JObject>>(json);
                    // A message without a UsageType key changes neither the cache nor the saved
                    // setting.
                    if (command.data.ContainsKey("UsageType"))
                    {
                        // The default of 1 does not survive a failed parse, because TryParse sets
                        // usage to 0 on failure. A non-numeric UsageType therefore becomes
                        // PCUsageType 0.
                        int usage = 1;
                        int.TryParse(command.data["UsageType"].ToString(), out usage);

                        //缓存并保存
                        CacheDataFactory.Type = (PCUsageType)(usage);
                        // The cached value is set first and the same value is then saved, so
                        // memory and stored setting agree.
                        CustomerSettingManager.SetUsageType(CacheDataFactory.Type);
                    }
                    break;

                // 监测Flash盘
                case 3:
                    QuickSendHelper.SendAdapterBaseStatus(3, session);
                    break;

                // 状态控制
                case 4:
                    //Prepare/Start/Pause/End/Clear
                    var prepareCommand = JsonConvert.DeserializeObject<PadBasicModel<BindAdapterModel>>(json);
                    // The payload is published unchanged, and telling the states apart is left to
                    // BindAdapterModel subscribers.
                    EventBusManager.Instance.Publish(prepareCommand.data);
                    break;
            }
        }
    }
}
