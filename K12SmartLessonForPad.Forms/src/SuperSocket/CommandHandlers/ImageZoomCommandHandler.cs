using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Utility.NetWork;
using Newtonsoft.Json;
using SuperSocket.SocketBase;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class ImageZoomCommandHandler : BaseCommandHandler
    {
        public ImageZoomCommandHandler()
            : base(MsgTypes.ImageZoomCommand)
        {
        }


        public override void Handle(string json)
        {
            var imageZoomModel = JsonConvert.DeserializeObject<ImageZoom>(json);
            var imageOperateModel = new ImageOperate();
            imageOperateModel.ImageZoomModel = imageZoomModel;
            imageOperateModel.cmd = ImageOperate.OperateCmd.Zoom;

            EventBusManager.Instance.Publish(imageOperateModel);
        }
    }
}
