/*
 * Handles command "72" list settings. A ListDisabled value, when present, is cached in
 * CacheDataFactory and announced with a change event. When it is absent, the cached state is left
 * as is, and the current state is logged in either case.
 */
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using Newtonsoft.Json;
using System;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class ConfigSettingCommandHandler : BaseCommandHandler
    {
        public ConfigSettingCommandHandler()
            : base("72")
        {

        }
        public override void Handle(string json)
        {
            var config = JsonConvert.DeserializeObject<ConfigSettingModel>(json);
            //名单启用/停用
            if (config.ListDisabled.HasValue)
            {
                CacheDataFactory.SingleListDisabled = config.ListDisabled.Value;
                EventBusManager.Instance.Publish(new SingleListEnabledChanged(config.ListDisabled.Value));
            }
            // These lines run whether or not a value arrived, so they may print an unchanged
            // state.
            Console.WriteLine("---收到名单启用/停用命令。");
            Console.WriteLine("---当前状态:" + CacheDataFactory.SingleListDisabled);
        }
    }
}
