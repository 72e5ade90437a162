using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class StudentLoginStatusCommandHandler : BaseCommandHandler
    {
        private K12SocketSession session;

        public StudentLoginStatusCommandHandler(K12SocketSession session, string name)
            : base(name)
        {
            this.session = session;
        }

        /// <summary>
        /// Kid and Type come from this handler's session; only Flag is read from the body.
        /// </summary>
        protected override void Handle(string json)
        {
            JObject result = (JObject)JsonConvert.DeserializeObject(json);
            if (result == null)
            {
                return;
            }
            // "O" reports a connection and "C" a disconnect; any other flag publishes nothing, and
            // a missing Flag throws.
            string flag = result["Flag"].ToString();
            //学生连接
            if (flag == "O")
            {
                EventBusManager.Instance.Publish(new StudentLoginInfo() { Kid = session.Kid, Type = session.Type, IsConnection = true });
                return;
            }
            //学生断开连接
            else if (flag == "C")
            {
                EventBusManager.Instance.Publish(new StudentLoginInfo() { Kid = session.Kid, Type = session.Type, IsConnection = false });
            }
        }
    }
}
