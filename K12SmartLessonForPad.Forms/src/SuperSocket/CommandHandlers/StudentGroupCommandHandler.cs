using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models.ConnectModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CacheManagers;
using K12SmartLessonForPad.Services.Immp;
using K12SmartLessonForPad.Services.Interfaces;
using K12SmartLessonForPad.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using SuperSocket.SocketBase.Protocol;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 获取分组的学生信息
    /// </summary>
    public class StudentGroupCommandHandler : BaseCommandHandler
    {
        /// <summary>
        /// Command "11". Handle only publishes, and the reply to the teacher is decided in
        /// CallBack.
        /// </summary>
        public StudentGroupCommandHandler() : base("11")
        {

        }

        public override void Handle(string json)
        {
            var info = JsonConvert.DeserializeObject<StudentGroupInfo>(json);

            EventBusManager.Instance.Publish<StudentGroupInfo>(info, CallBack);
        }

        /// <summary>
        /// 修改分组
        /// </summary>
        /// <param name="info"></param>
        /// <param name="arg2"></param>
        /// <param name="arg3"></param>
        private void CallBack(StudentGroupInfo info, bool arg2, Exception arg3)
        {
            // Once isHandle is set on an info, later callbacks for that same object send nothing.
            if (info != null && info.isHandle) return;

            //分组
            if (info != null && info.Cmd == 2)
            {
                // Grouping (Cmd 2) forwards Information unchanged and marks the info handled. The
                // success branch below is then skipped.
                K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(info.Information, "11"));
                info.isHandle = true;
                return;
            }

            //分组挪人时成功回调
            if (info != null && arg2)
            {
                // For other commands, a reply is sent only when arg2 is true. Failures send
                // nothing back.
                K12SessionFactory.SendMessageToTeacher(
                     PackageHelper.MessageToBytes(string.Format("{{\"Information\":\"{0}\",\"Result\":\"{1}\"}}", info.Information, info.Result),
                 "11"));
            }
        }
    }
}
