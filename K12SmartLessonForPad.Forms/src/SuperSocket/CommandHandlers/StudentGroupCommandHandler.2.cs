using System;
using Newtonsoft.Json;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.ConnectModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Manager;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 思维导图，获取学生端思维导图是否开启
    /// </summary>
    public class StudentGroupCommandHandler : BaseCommandHandler
    {
        /// <summary>
        /// 构造方法初始化
        /// </summary>
        /// <param name="name"></param>
        public StudentGroupCommandHandler(string name)
            : base(name)
        {
        }

        protected override void Handle(string json)
        {
            //处理json发送
            var info = JsonConvert.DeserializeObject<StudentGroupInfo>(json);
            // The outcome is reported back to the teacher from CallBack.
            EventBusManager.Instance.Publish(info, CallBack);
        }

        /// <summary>
        /// 开启完成，反馈
        /// </summary>
        private void CallBack(StudentGroupInfo info, bool arg2, Exception arg3)
        {
            // Once isHandle is set, later calls for the same info object send nothing; a null info
            // skips every branch.
            if (info != null && info.isHandle)
            {
                return;
            }
            else if (info != null && info.Cmd == 2)
            {
                // For Cmd 2 the raw Information is sent whatever the publish result, and the info
                // is then marked handled.
                K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(info.Information, "11"));
                info.isHandle = true;
                return;
            }
            else if (info != null && arg2)
            {
                // Other commands reply only on success, wrapping Information and Result in JSON,
                // under the same command "11".
                K12SessionFactory.SendMessageToTeacher(
                    PackageHelper.MessageToBytes(
                        string.Format("{{\"Information\":\"{0}\",\"Result\":\"{1}\"}}", info.Information, info.Result),
                        "11"));
            }

        }
    }
}
