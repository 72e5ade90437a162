using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLesson.Common.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 结束抢答命令
    /// </summary>
    public class EndHandQuestionCommandHandler : BaseHistoryRecordCommandHandler<JObject>
    {
        public EndHandQuestionCommandHandler(K12SocketSession session, string name) : base(session, name)
        {

        }

        /// <summary>
        /// cmd 0 ends answering on this PC and broadcasts to all students. cmd 1 notifies one
        /// student through the event bus and broadcasts nothing.
        /// </summary>
        public override byte[] HandleMessage(JObject model)
        {
            int cmd = 0;
            if (model.ContainsKey("cmd")) cmd = model["cmd"].Value<int>();

            //发送给PAD
            if (cmd == 0)
            {
                int endSecond = 0;
                // A non-numeric EndSecond leaves 0. A missing key throws.
                int.TryParse(((Object)model["EndSecond"]).ToString(), out endSecond);
                //文档结束抢答命令 接收命令，内部根据是否锁定屏幕，动态设置窗体全屏，窗体隐藏等相关状态
                var endHandQuestionInfo = new EndHandQuestionInfo();
                endHandQuestionInfo.EndSecond = endSecond;
                EventBusManager.Instance.Publish(endHandQuestionInfo);

                //关闭解锁窗体之间存在时间差，导致有学生无法收到命令！
                return PackageHelper.MessageToBytes(JsonConvert.SerializeObject(model), Name);
            }
            //发送给抢答学生
            else if(cmd == 1)
            {
                var kid = model["kid"].Value<string>();
                var message = new StudentReceiveQuestion(1, kid);
                EventBusManager.Instance.Publish(message);
            }
            return null;
        }

        /// <summary>
        /// This runs only after a broadcast. EndSecond 0 means end now, so the screens are locked
        /// at once.
        /// </summary>
        public override void EndHandle(K12SocketSession session, JObject requestInfo)
        {
            int endSecond = 0;
            int.TryParse(((Object)requestInfo["EndSecond"]).ToString(), out endSecond);
            if (endSecond == 0)
            {
                QuickSendHelper.SendLockScreen();
            }
        }

        public override void PublishHistoryPackage(JObject model, byte[] package, List<string> successKids)
        {
            int cmd = 0;
            if (model.ContainsKey("cmd")) cmd = model["cmd"].Value<int>();

            if (cmd == 0)
            {
                // History keeps the package with its model and the local time it was recorded.
                var baseDataPackageModel = new QuestionHistoryDataPackageModel(package, model, DateTime.Now);
                EventBusManager.Instance.Publish(baseDataPackageModel);
            }
        }
    }
}
