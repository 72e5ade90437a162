using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Utility.NetWork;
using Newtonsoft.Json;
using SuperSocket.SocketBase;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class ImageDrawCommandHandler : BaseCommandHandler
    {
        public ImageDrawCommandHandler()
            : base(MsgTypes.ImageDrawCommand)
        {
        }


        public override void Handle(string json)
        {
            var imageDrawModel = JsonConvert.DeserializeObject<ImageDraw>(json);
            var imageOperateModel = new ImageOperate();
            imageOperateModel.ImageDrawModel = imageDrawModel;
            imageOperateModel.cmd = ImageOperate.OperateCmd.Draw;

            EventBusManager.Instance.Publish(imageOperateModel);
        }
    }
}
