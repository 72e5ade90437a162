using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Models;
using Newtonsoft.Json;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class ImageQuestionCommandHandler : BaseCommandHandler
    {

        public ImageQuestionCommandHandler(string name) : base(name)
        {
        }

        protected override void Handle(string json)
        {
            var imageModel = JsonConvert.DeserializeObject<ImageQuestion>(json);

            ImageOperate model = new ImageOperate();
            model.ImageQuestionModel = imageModel;
            // cmd 3 marks question requests within ImageOperate.
            model.cmd = 3;
            EventBusManager.Instance.Publish(model);
        }
    }
}
