using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// Sudoku requests are published as they are and not wrapped in ImageOperate.
    /// </summary>
    public class ImageSudokuCommandHandler : BaseCommandHandler
    {

        public ImageSudokuCommandHandler(string name) : base(name)
        {
        }

        protected override void Handle(string json)
        {
            var imageModel = JsonConvert.DeserializeObject<ImageSudoku>(json);
            EventBusManager.Instance.Publish(imageModel);
        }
    }
}
