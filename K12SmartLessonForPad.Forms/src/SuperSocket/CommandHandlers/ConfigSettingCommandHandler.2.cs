using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using Newtonsoft.Json;
using System;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 客户端配置命令处理类
    /// </summary>
    public class ConfigSettingCommandHandler : BaseCommandHandler
    {
        public ConfigSettingCommandHandler(string name) : base(name)
        {

        }

        /// <summary>
        /// ListDisabled is optional. When it is absent, the cached flag and subscribers stay
        /// unchanged.
        /// </summary>
        protected override void Handle(string json)
        {
            var model = JsonConvert.DeserializeObject<ConfigSettingModel>(json);
            if (model.ListDisabled.HasValue)
            {
                CacheDataFactory.SingleListDisabled = model.ListDisabled.Value;
                EventBusManager.Instance.Publish(new SingleListEnabledChanged(model.ListDisabled.Value));
            }
            Console.WriteLine("---收到名单启用/停用命令。");
            Console.WriteLine("---当前状态:" + CacheDataFactory.SingleListDisabled);
        }
    }
}
