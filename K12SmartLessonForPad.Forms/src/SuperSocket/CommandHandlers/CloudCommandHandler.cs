/*
 * Handles command "80" cloud-classroom messages. The envelope cmd is read first, and the data is
 * deserialized into the type for that cmd and published on the event bus. Cmd 16 publishes a new
 * empty info event without reading data, and unlisted cmds are ignored.
 */
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.CloudClassroom;
using K12SmartLessonForPad.Forms.Models.Websocket;
using Newtonsoft.Json;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class CloudCommandHandler : BaseCommandHandler
    {
        public CloudCommandHandler()
            : base("80")
        {

        }
        public override void Handle(string json)
        {
            // The envelope is read only to get cmd; each case deserializes the json again with its
            // own data type.
            var basic = JsonConvert.DeserializeObject<PadBasicModel>(json);
            switch (basic.cmd)
            {
                //登录
                case 1:
                    var login = JsonConvert.DeserializeObject<PadBasicModel<CloudRoomLogin>>(json);
                    EventBusManager.Instance.Publish(login.data);
                    break;
                case 2:
                    var logout = JsonConvert.DeserializeObject<PadBasicModel<CloudRoomLogout>>(json);
                    EventBusManager.Instance.Publish(logout.data);
                    break;
                //听课
                case 5:
                    var attend = JsonConvert.DeserializeObject<PadBasicModel<CloudRoomAttendClass>>(json);
                    EventBusManager.Instance.Publish(attend.data);
                    break;
                case 12:
                // Cmds 12 and 13 both deserialize into the same file-send model and publish it the
                // same way.
                case 13:
                    var fileSend = JsonConvert.DeserializeObject<PadBasicModel<CloudSubRoomFileSendModel>>(json);
                    EventBusManager.Instance.Publish(fileSend.data);
                    break;
                case 14:
                    var requestion = JsonConvert.DeserializeObject<PadBasicModel<CloudRoomRequestSharedFile>>(json);
                    EventBusManager.Instance.Publish(requestion.data);
                    break;
                //通知监听
                case 16:
                    // No payload is read for this case; the new object only signals subscribers.
                    EventBusManager.Instance.Publish(new CloudRoomAttendClassroomInfo());
                    break;
            }
        }
    }
}
