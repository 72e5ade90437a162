using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.MultiScreen;
using Newtonsoft.Json;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class MutilScreenAidApplicationCommandHandler : BaseCommandHandler
    {
        /// <summary>
        /// Id that marks the subject screen itself; frame-control commands carrying it are not
        /// forwarded to any client session.
        /// </summary>
        private const string MultiScreenSubjectKid = "Subject";

        public MutilScreenAidApplicationCommandHandler() : base("aa")
        {
        }

        public override void Handle(string json)
        {
            var basicModel = JsonConvert.DeserializeObject<PadBasicModel>(json);
            // Only cmd 3, 5 and 6 are acted on; any other cmd is dropped without a reply.
            if (basicModel.cmd == 3)
            {
                var model = JsonConvert.DeserializeObject<PadBasicModel<MultiScreenFrameControlModel>>(json);
                if (model.data.Id != MultiScreenSubjectKid)
                {
                    // Forwarded under "ab" only to the session whose id matches.
                    K12PCSessionManager.SendMessage(model.data.Id, "ab", model);
                }
                if (model.data.IsStart)
                {
                    EventBusManager.Instance.Publish(new MultiScreenLivingControlModel
                    {
                        Kid = model.data.Id
                    });
                }
            }
            else if (basicModel.cmd == 5)
            {
                var model = JsonConvert.DeserializeObject<PadBasicModel<MultiScreenGroupBroadcastEventModel>>(json);
                K12PCSessionManager.SendMessage("ab", model);
                EventBusManager.Instance.Publish(new MultiScreenLivingStatusControlModel
                {
                    StartStatus = model.data.IsStart
                });
            }
            else if (basicModel.cmd == 6)
            {
                // Order: the teacher is told under "83" first, then every "ab" session gets an
                // empty cmd 6, then the local view resets to type 0, group mode 0.
                K12SessionFactory.SendMessageToTeacher(K12SmartLesson.Common.Helpers.PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new PadBasicModel<EmptyModel>(6, new EmptyModel())), "83"));
                var data = new PadBasicModel<EmptyModel>(6, new EmptyModel());
                K12PCSessionManager.SendMessage("ab", data);

                EventBusManager.Instance.Publish(new MultiScreenControlModel
                {
                    Type = 0,
                    GroupMode = 0
                });
            }
        }
    }
}
