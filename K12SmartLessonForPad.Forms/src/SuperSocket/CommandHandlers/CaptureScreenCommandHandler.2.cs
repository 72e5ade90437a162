using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLesson.Common.Helpers;
using Newtonsoft.Json;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// PAD抓屏录屏
    /// </summary>
    public class CaptureScreenCommandHandler : BaseCommandHandler
    {
        public CaptureScreenCommandHandler(string name) : base(name)
        {

        }

        /// <summary>
        /// Only cmd 1 and 3 are handled. Any other cmd is ignored without a log entry.
        /// </summary>
        protected override void Handle(string json)
        {
            var baseModel = JsonConvert.DeserializeObject<PadBasicModel>(json);
            if(baseModel.cmd == 1)
            {
                var cmdModel = JsonConvert.DeserializeObject<PadBasicModel<ScreenCaptureControlModel>>(json);
                // A JSON literal "null" gives a null model. That is logged, and nothing is
                // published.
                if (cmdModel == null) {
                    LoggerManager.LogInstance.Error("录屏控制模型转换失败");
                    return;
                }
                EventBusManager.Instance.Publish(cmdModel.data);
            }
            //查询PC端是否支持录音
            else if(baseModel.cmd == 3)
            {
                var flag = CustomerSettingManager.GetAudioSupport();
                var data = new ScreenCaptureSupportAudioModel() { IsSupportAudio = flag};
                var model = new PadBasicModel<ScreenCaptureSupportAudioModel>(3, data);
                // The reply reuses cmd 3 so the teacher can match it to the query, and it goes out
                // as a "25" packet to the teacher only.
                K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(model), "25"));
            }
        }
    }
}
