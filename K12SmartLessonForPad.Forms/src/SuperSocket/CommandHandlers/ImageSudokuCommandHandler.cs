using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Utility.NetWork;
using Newtonsoft.Json;
using SuperSocket.SocketBase;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class ImageSudokuCommandHandler : BaseCommandHandler
    {
        public ImageSudokuCommandHandler()
            : base(MsgTypes.ImageSudokuCommand)
        {
        }


        public override void Handle(string json)
        {
            var imageSudokuModel = JsonConvert.DeserializeObject<ImageSudoku>(json);
            EventBusManager.Instance.Publish(imageSudokuModel);
        }
    }
}
