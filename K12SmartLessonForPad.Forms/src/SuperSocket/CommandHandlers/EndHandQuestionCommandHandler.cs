using System;
using System.Collections.Generic;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.CloudClassroom;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models.Websocket;
using K12SmartLessonForPad.Forms.Utility;
using SuperSocket.SocketBase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// Command "43": ends timed answering. cmd 0 is the teacher's end order and cmd 1 is a
    /// student's receipt.
    /// </summary>
    public class EndHandQuestionCommandHandler : BaseHistoryRecordCommandHandler<JObject>
    {
        public EndHandQuestionCommandHandler()
            : base("43")
        {
        }

        public override byte[] HandleMessage(JObject model)
        {
            //如果是0表示下发，如果是1表示学生回执
            int cmd = 0;
            string id = string.Empty;
            if (model.ContainsKey("cmd"))
            {
                cmd = model["cmd"].Value<int>();
            }
            if (model.ContainsKey("Id"))
            {
                id = model["Id"].ToString();
            }

            if (cmd == 0)
            {
                var Second = 0;
                // For cmd 0 the "EndSecond" key must be present or this throws. A non-numeric
                // value leaves Second at 0.
                Int32.TryParse(model["EndSecond"].ToString(), out Second);
                //需要通知倒计时结果页面进行处理，随意使用全局监听
                EndHandQuestionInfo info = new EndHandQuestionInfo
                {
                    EndSecond = Second,
                    ID = id
                };
                EventBusManager.Instance.Publish(info);
                // Forwarded unchanged, because the model is not modified in this branch.
                return PackageHelper.MessageToBytes(JsonConvert.SerializeObject(model), Name);
            }
            else if (cmd == 1)
            {
                var kid = model["kid"].Value<string>();
                EventBusManager.Instance.Publish(new StudentReceiveQuestion(1, kid));
            }

            return null;
        }

        /// <summary>
        /// EndSecond of 0, or an unparsable value, locks all screens at once.
        /// </summary>
        public override void EndHandle(JObject requestInfo)
        {
            var Second = 0;
            Int32.TryParse(requestInfo["EndSecond"].ToString(), out Second);
            if (Second == 0)
            {
                QuickSendHelper.SendLockScreen();
            }

            // Only a linked classroom that is not the main one reports adapter answers over the
            // websocket. Every attending classroom submits its answers.
            if (!CacheCloudClassroom.IsMainClassroom && CacheCloudClassroom.IsAttendClass)
            {
                WebSocketManager.Instance.AddStudentAdapterAnswerMessage();
            }

            if (CacheCloudClassroom.IsAttendClass)
            {
                EventBusManager.Instance.Publish(new CloudRoomSubmitAnswers());
            }
        }

        public override void PublishHistoryPackage(JObject model, byte[] package, List<string> successKids)
        {
            int cmd = 0;
            if (model.ContainsKey("cmd"))
            {
                cmd = model["cmd"].Value<int>();
            }
            if (cmd == 0)
            {
                // History keeps the whole model and the time of ending.
                var questionHistoryDataPackageModel = new QuestionHistoryDataPackageModel(package, model,DateTime.Now);
                EventBusManager.Instance.Publish(questionHistoryDataPackageModel);
            }
        }

        protected override void SendToServer(string json)
        {
            int cmd = 0;            
            var obj = (JObject)(JsonConvert.DeserializeObject(json));
            if (obj.ContainsKey("cmd"))
            {
                cmd = obj["cmd"].Value<int>();
            }

            if (cmd == 0)
            {
                // Only cmd 0 is forwarded, and the json is sent as received.
                WebSocketManager.Instance.AddMessage(Name, json);
                var model = new WebSocketQuestion(Name, json,false,string.Empty);
                WebSocketManager.Instance.AddQuestionMessage(model);
            }
        }
    }
}
