using System;
using K12SmartLessonForPad.EventBus;
using SuperSocket.SocketBase;
using K12SmartLessonForPad.Data.Dto.Models;
using Newtonsoft.Json;
using K12SmartLessonForPad.Utility.NetWork;
using K12SmartLesson.Common.Helpers;
namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class FlashDiskShareCammandHandler : BaseCommandHandler
    {
        
        private readonly object _syncObject = new object();
        public FlashDiskShareCammandHandler()
            : base(MsgTypes.FlashDiskShareCommand)
        {            
        }

        public override void Handle(string json)
        {
            lock (_syncObject)
            {
                FlashDiskShare info = JsonConvert.DeserializeObject<FlashDiskShare>(json);
                if (info == null)
                {
                    return;
                }
                EventBusManager.Instance.Publish(info);
                Console.WriteLine("收到U盘分享信息.....");
            }
                                              
        }

    }
}
