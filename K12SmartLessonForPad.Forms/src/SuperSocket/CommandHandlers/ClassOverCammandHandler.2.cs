using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLesson.Common.Helpers;
using System;
using K12SmartLessonForPad.EventBus;
using Newtonsoft.Json;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.Manager;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 下课命令处理
    /// 
    /// 教师端在推送下课命令时同时会给出下课的原因
    /// </summary>
    public class ClassOverCammandHandler : BaseCommandHandler
    {
        private K12SocketSession session;

        public ClassOverCammandHandler(K12SocketSession session, string name):base(name)
        {
            this.session = session;
        }

        /// <summary>
        /// The packet is forwarded to all students even when the reason cannot be parsed. Only
        /// publishing and clearing need the parsed model.
        /// </summary>
        protected override void Handle(string json)
        {
            //获取到下课原因的消息
            var diconnectModel = JsonConvert.DeserializeObject<DisconnectionReasonModel>(json);
            if (diconnectModel != null)
            {
                EventBusManager.Instance.Publish(diconnectModel);
                Console.WriteLine("收到随机问答信息.....");
            }

            LoggerManager.LogInstance.DebugFormat("收到下课命令,Type:{0},Kid:{1}", session.Type, session.Kid);
            if (diconnectModel != null)
            {
                LoggerManager.LogInstance.DebugFormat("收到下课命令,UserType:{0},Type:{1}", diconnectModel.UserType, diconnectModel.Type);
            }

            //转发给所有学生端
            K12SessionFactory.SendMessageAllClient(PackageHelper.MessageToBytes(json, Name));
            // Only Type 0 clears student login state. Other reasons keep logins so students can
            // reconnect.
            if(diconnectModel != null && diconnectModel.Type == 0)
            {
                K12SessionFactory.ClearStudentsLoginStatus();//清理掉记录的学生登录状态
            }
        }
    }
}
