using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using Newtonsoft.Json;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 白板批注command处理
    /// </summary>
    public class BoardAnnotationCommandHandler : BaseCommandHandler {
        /// <summary>
        /// The whiteboard operation is parsed and published unchanged. Drawing happens in the
        /// subscribers.
        /// </summary>
        public BoardAnnotationCommandHandler(string name):base(name)
        {

        }

        protected override void Handle(string json)
        {
            var model = JsonConvert.DeserializeObject<WhiteBoardOperate>(json);
            EventBusManager.Instance.Publish(model);
        }
    }
}
