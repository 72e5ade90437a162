using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Models;
using Newtonsoft.Json;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// Image annotation requests are wrapped with cmd 2 so subscribers to ImageOperate can tell
    /// them apart from open, zoom and question requests.
    /// </summary>
    public class ImageDrawCommandHandler : BaseCommandHandler
    {

        public ImageDrawCommandHandler(string name) : base(name)
        {

        }

        protected override void Handle(string json)
        {
            var imageModel = JsonConvert.DeserializeObject<ImageDraw>(json);

            ImageOperate model = new ImageOperate();
            model.ImageDrawModel = imageModel;
            // cmd values used here: 0 open, 1 zoom, 2 draw, 3 question.
            model.cmd = 2;
            EventBusManager.Instance.Publish(model);
        }
    }
}
