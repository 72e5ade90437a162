/*
 * Handles command "70" class-over messages. A reason model is published when one deserializes, the
 * session and the message are logged, and the original json is relayed unchanged to all clients
 * under "70". The relay happens even when deserialization gives null.
 */
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLesson.Common.Helpers;
using Newtonsoft.Json;
using System;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class ClassOverCammandHandler : BaseCommandHandler
    {

        private K12SocketSession session;
        public ClassOverCammandHandler(K12SocketSession session)
            : base("70")
        {
            this.session = session;
        }
        public override void Handle(string json)
        {
            var msg = JsonConvert.DeserializeObject<DisconnectionReasonModel>(json);
            if (msg != null)
            {
                EventBusManager.Instance.Publish(msg);
                Console.WriteLine("收到随机问答信息.....");
            }
            LoggerManager.LogInstance.DebugFormat("收到下课命令,Type:{0},Kid:{1}", session.Type, session.Kid);
            if (msg != null)
                LoggerManager.LogInstance.DebugFormat("收到下课命令,UserType:{0},Type:{1}", msg.UserType, msg.Type);
            // The raw json is resent rather than reserialized, so clients receive the exact text
            // that arrived.
            K12SessionFactory.SendMessageAllClient(PackageHelper.MessageToBytes(json, this.Name));
        }
    }
}
