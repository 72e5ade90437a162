using System.IO;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models.CloudClassroom;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.Models.Websocket;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;
using SuperSocket.SocketBase;
using K12SmartLessonForPad.Data.Dto.DataCache;
using System;
using DataCache = K12SmartLessonForPad.Data.Dto.DataCache;
namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    class HandAnswerCommandHandler : BaseCommandHandler
    {
        private MessageQueueManager<StudentHandJsonInfo> manager;
        K12SocketSession session;
        public HandAnswerCommandHandler(K12SocketSession session)
            : base(MsgTypes.HandAnswerCommand)
        {
            this.session = session;
            manager = new MessageQueueManager<StudentHandJsonInfo>(Name);
            manager.onMessageSend += manager_onMessageSend;
        }

        public override void Handle(string json)
        {
            Console.WriteLine("学生端Pad提交答案");
            var answerInfo = JsonConvert.DeserializeObject<StudentHandJsonInfo>(json);
            answerInfo.zipPackageName = answerInfo.zipPackageName.TrimEnd();

            if (!string.IsNullOrEmpty(answerInfo.zipPackageName))
            {
                answerInfo.url = K12FilePathConstants.GetFileUrlAddress(answerInfo.zipPackageName, FileNames.KingHandAnswerFileName);
            }
            manager.AddItem(answerInfo);
            CloudRoomAnswerCache.Answers.Add(answerInfo);

            //推送给Pad自身
            EventBusManager.Instance.Publish(new StudentSubmitAnswer { Answer = answerInfo });

            if (DataCache.CacheCloudClassroom.IsAttendClass && !DataCache.CacheCloudClassroom.IsMainClassroom)
            {
                string filePath = Path.Combine(K12FilePathConstants.UploadFilePath, answerInfo.zipPackageName);
                // Only a file inside the upload folder is uploaded.
                if (File.Exists(filePath) && CloudManager.IsInUploadFolder(filePath))
                {
                    //上传答题文件到Server
                    string remoteFilePath = WebSocketManager.Instance.CloudFileUpload(filePath);
                    answerInfo.zipPackageName = remoteFilePath;

                    var uploadFileModel = new WebSocketUploadFileModel(remoteFilePath);
                    WebSocketManager.Instance.AddFileUploadMessage(uploadFileModel);
                }

                //发送答题消息给Server
                WebSocketManager.Instance.AddStudentSubmitAnswerMessage(answerInfo.kid, answerInfo);
            }

            //单屏解锁
            QuickSendHelper.SendLockScreen(this.session);
        }

        void manager_onMessageSend(StudentHandJsonInfo obj)
        {
            EventBusManager.Instance.Publish(obj);       
        }




    }
}
