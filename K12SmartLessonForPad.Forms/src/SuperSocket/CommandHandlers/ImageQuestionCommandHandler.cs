using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Utility.NetWork;
using Newtonsoft.Json;
using SuperSocket.SocketBase;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class ImageQuestionCommandHandler : BaseCommandHandler
    {
        public ImageQuestionCommandHandler()
            : base(MsgTypes.ImageQuestionCommand)
        {
        }


        public override void Handle(string json)
        {
            var imageQuestionModel = JsonConvert.DeserializeObject<ImageQuestion>(json);
            var imageOperateModel = new ImageOperate();
            imageOperateModel.ImageQuestionModel = imageQuestionModel;
            imageOperateModel.cmd = ImageOperate.OperateCmd.OpenQuestion;

            EventBusManager.Instance.Publish(imageOperateModel);
        }
    }
}
