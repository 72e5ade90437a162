using System;
using K12SmartLessonForPad.Data.Dto.Models;
using Newtonsoft.Json;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// U盘消息处理
    /// </summary>
    public class FlashDiskCammandHandler : BaseCommandHandler
    {
        /// <summary>
        /// The lock serializes Handle calls on this handler instance only.
        /// </summary>
        private readonly object _syncObject = new object();

        private K12SocketSession _session;

        public FlashDiskCammandHandler(string name) : base(name)
        {
        }

        protected override void Handle(string json)
        {
            lock (_syncObject)
            {
                var flashDiskInfo = JsonConvert.DeserializeObject<FlashDiskInfo>(json);
                // A JSON "null" body deserializes to null and is ignored without publishing.
                if (flashDiskInfo is null) return;

                EventBusManager.Instance.Publish(flashDiskInfo);
                Console.WriteLine("收到U盘操作信息.....");
            }
        }
    }
}
