/*
 * Handles command "25" screen recording. Cmd 1 publishes the control model and logs an error when
 * deserialization returns null. Cmd 3 replies to the teacher with the stored audio-support
 * setting, wrapped in a cmd 3 envelope under the same command name.
 */
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLesson.Common.Helpers;
using Newtonsoft.Json;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 录屏功能
    /// </summary>
    public class CaptureScreenCommandHandler : BaseCommandHandler
    {
        public CaptureScreenCommandHandler()
            : base("25")
        {

        }

        public override void Handle(string json)
        {
            var model = JsonConvert.DeserializeObject<PadBasicModel>(json);
            if (model.cmd == 1)
            {
                var sessionModel = JsonConvert.DeserializeObject<PadBasicModel<ScreenCaptureControlModel>>(json);
                if (sessionModel != null)
                    EventBusManager.Instance.Publish(sessionModel.data);
                else
                    LoggerManager.LogInstance.Error($"录屏控制模型转换失败");
            }
            else if (model.cmd == 3)
            {
                // The value is nullable and passed through unchanged, so the reply can carry null.
                bool? isSupprt = CustomerSettingManager.GetAudioSupport();
                ScreenCaptureSupportAudioModel supportModel = new ScreenCaptureSupportAudioModel()
                {
                    IsSupportAudio = isSupprt
                };
                // The reply goes to the teacher session, not to the session that asked.
                K12SessionFactory.SendMessageToTeacher(
                    PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new PadBasicModel<ScreenCaptureSupportAudioModel>(3, supportModel)), Name));
            }
        }
    }
}
