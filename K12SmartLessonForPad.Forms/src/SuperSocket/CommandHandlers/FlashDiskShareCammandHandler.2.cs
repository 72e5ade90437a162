using System;
using K12SmartLessonForPad.Data.Dto.Models;
using Newtonsoft.Json;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// U盘分享消息处理
    /// </summary>
    public class FlashDiskShareCammandHandler : BaseCommandHandler
    {
        /// <summary>
        /// The lock serializes Handle calls on this handler instance only.
        /// </summary>
        private readonly object _syncObject = new object();
        
        public FlashDiskShareCammandHandler(string name) : base(name)
        {
        }

        protected override void Handle(string json)
        {
            lock (_syncObject)
            {
                FlashDiskShare flashDiskShare = JsonConvert.DeserializeObject<FlashDiskShare>(json);
                // A JSON "null" body deserializes to null and is ignored without publishing.
                if (flashDiskShare is null) return;

                EventBusManager.Instance.Publish(flashDiskShare);
                Console.WriteLine("收到U盘分享信息.....");
            }
        }
    }
}
