using System;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{

    public class LockPadScreenCommandHandler : BaseCommandHandler
    {

        public LockPadScreenCommandHandler(string name) : base(name)
        {
        }

        protected override void Handle(string json)
        {
            JObject data = (JObject)JsonConvert.DeserializeObject(json);
            if (data is null) return;

            string kid = string.Empty;
            if (data["Kid"] != null) kid = data["Kid"].ToString();

            // Any Type other than "O" is treated as "L". The value is cached so that students
            // logging in later get the same screen state. A missing Type throws here.
            CacheStatus.ScreenStatus = data["Type"].ToString() == "O" ? "O" : "L";
            var obj = PackageHelper.MessageToBytes(string.Format("{{\"Type\":\"{0}\"}}", CacheStatus.ScreenStatus), "05");

            // With no kid given, the package (code 05) goes to every client. Otherwise it goes to
            // that one kid.
            if (string.IsNullOrWhiteSpace(kid))
            {
                K12SessionFactory.SendMessageAllClient(obj);
                return;
            }

            K12SessionFactory.SendMessageByKid(kid, obj);
        }
    }
}
