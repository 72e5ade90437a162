using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Services.Immp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel.Design;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 学生登录按钮状态
    /// </summary>
    public class StudentLoginStatusCommandHandler : BaseCommandHandler
    {
        private K12SocketSession session;
        /// <summary>
        /// Command "06".
        /// </summary>
        public StudentLoginStatusCommandHandler(K12SocketSession session) : base("06")
        {
            this.session = session;
        }

        public override void Handle(string json)
        {
            LoginListVisbleModel model = JsonConvert.DeserializeObject<LoginListVisbleModel>(json);
            // A null or empty body deserialises to null and is ignored.
            if (model == null)
            {
                return;
            }
            // "O" shows the login list and "C" hides it. The comparison is case-sensitive, and any
            // other flag publishes nothing.
            if (model.Flag == "O")
            {
                EventBusManager.Instance.Publish<StudentLoginVisibleInfo>(new StudentLoginVisibleInfo()
                {
                    IsVisible = true,
                    ClassKey = model.ClassKey,
                    FormType = model.Type,
                    LoginType=model.LoginType
                });
               
            }
            else if(model.Flag == "C")
            {
                EventBusManager.Instance.Publish<StudentLoginVisibleInfo>(new StudentLoginVisibleInfo()
                {
                    IsVisible = false,
                    ClassKey =model.ClassKey,
                    FormType=model.Type,
                    LoginType=model.LoginType
                });
            }
        }

    }
}
