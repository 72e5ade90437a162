using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Models;
using Newtonsoft.Json;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class ImageZoomCommandHandler : BaseCommandHandler
    {

        public ImageZoomCommandHandler(string name) : base(name)
        {
        }

        protected override void Handle(string json)
        {
            var imageModel = JsonConvert.DeserializeObject<ImageZoom>(json);

            ImageOperate model = new ImageOperate();
            model.ImageZoomModel = imageModel;
            // cmd 1 marks zoom requests within ImageOperate.
            model.cmd = 1;
            EventBusManager.Instance.Publish(model);
        }
    }
}
