using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Utility.NetWork;
using Newtonsoft.Json;
using SuperSocket.SocketBase;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
   public  class MutilAnswerAccuracyCommandHandler:BaseCommandHandler
    {
       public MutilAnswerAccuracyCommandHandler()
            : base(MsgTypes.AnswerAccuracyInfo)
        {
        }

       public override void Handle(string json)
       {
           MutilAswerAccuracyInfo model = JsonConvert.DeserializeObject<MutilAswerAccuracyInfo>(json);
           EventBusManager.Instance.Publish(model);
       }
    }
}
