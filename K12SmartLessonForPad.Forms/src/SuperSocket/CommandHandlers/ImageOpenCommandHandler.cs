using System;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Utility.NetWork;
using Newtonsoft.Json;
using SuperSocket.SocketBase;
using K12SmartLesson.Common.Helpers;
namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class ImageOpenCommandHandler : BaseCommandHandler
    {
        public ImageOpenCommandHandler()
            : base(MsgTypes.ImageOpenCommand)
        {
        }


        public override void Handle(string json)
        {
            var imageOpenModel = JsonConvert.DeserializeObject<ImageOpen>(json);
            var imageOperateModel = new ImageOperate();
            imageOperateModel.ImageOpenModel = imageOpenModel;
            imageOperateModel.cmd = ImageOperate.OperateCmd.Open;

            EventBusManager.Instance.Publish(imageOperateModel,this.CallBack);

           
        }

        private void CallBack(ImageOperate imageModel, bool result, Exception ex)
        {
            if (!imageModel.IsHandled)
            {
                byte[] send = PackageHelper.MessageToBytes(
                    result==true?
                string.Format("{{\"Result\":\"true\"}}")
                : string.Format("{{\"Result\":\"false\"}}"), MsgTypes.ImageOpenCommand);  //返回结果让教师端进行处理
                K12SessionFactory.SendMessageToTeacher(send);
                imageModel.IsHandled = true;            //处理了一次就算了，以免回调多次传递，发送生成图片多次
            }
        }
    }
}
