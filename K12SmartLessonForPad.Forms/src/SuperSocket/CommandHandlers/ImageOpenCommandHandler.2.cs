using System;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Models;
using Newtonsoft.Json;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class ImageOpenCommandHandler : BaseCommandHandler
    {

        public ImageOpenCommandHandler(string name) : base(name)
        {
        }

        protected override void Handle(string json)
        {
            var imageModel = JsonConvert.DeserializeObject<ImageOpen>(json);

            ImageOperate model = new ImageOperate();
            model.ImageOpenModel = imageModel;
            model.cmd = 0;
            // The callback reports to the teacher whether the image opened.
            EventBusManager.Instance.Publish(model, CallBack);
        }
        private void CallBack(ImageOperate imageModel, bool result, Exception ex)
        {
            // IsHandled makes sure only one result package (code 15) is sent per request, even if
            // the callback runs more than once.
            if (!imageModel.IsHandled)
            {
                K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(result ? string.Format("{{\"Result\":\"true\"}}") : string.Format("{{\"Result\":\"false\"}}"), "15"));
                imageModel.IsHandled = true;
            }
        }
    }
}
