using System;
using K12SmartLessonForPad.EventBus;
using SuperSocket.SocketBase;
using K12SmartLessonForPad.Data.Dto.Models;
using Newtonsoft.Json;
using K12SmartLessonForPad.Utility.NetWork;
using K12SmartLesson.Common.Helpers;
namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class FlashDiskCammandHandler : BaseCommandHandler
    {
        private K12SocketSession _session;
        private readonly object _syncObject = new object();
        public FlashDiskCammandHandler()
            : base(MsgTypes.FlashDiskCommand)
        {            
        }

        public override void Handle(string json)
        {
            lock (_syncObject)
            {
                FlashDiskInfo info = JsonConvert.DeserializeObject<FlashDiskInfo>(json);
                if (info == null)
                {
                    return;
                }
                EventBusManager.Instance.Publish(info);
                Console.WriteLine("收到U盘操作信息.....");
            }
                                              
        }

    }
}
