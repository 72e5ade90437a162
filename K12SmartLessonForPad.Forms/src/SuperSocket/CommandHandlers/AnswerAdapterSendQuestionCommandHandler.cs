/*
 * Handles command "61" messages from the pad. Envelope cmd 0 sends a question to the answer base
 * station or ends one, cmd 1 asks the device manager to resend, and cmd 2 publishes a tip. For cmd
 * 0, the question state is stored in QuestionAdapterConstant, the file URL is resolved, events are
 * published and the answer caches are cleared before the connection is checked and the question is
 * sent; cloud-classroom records follow only after a successful send. SendToServer forwards the
 * same json to the websocket server, uploading an attached file first and writing json of 100000
 * characters or more to a file.
 */
using K12AdapterLibrary.AnswerAdapter;
using K12AdapterLibrary.Models;
using K12AdapterLibrary.Models.EventModel;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.AnswerAdapter.Models;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.CloudClassroom;
using K12SmartLessonForPad.Forms.Models.Websocket;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class AnswerAdapterSendQuestionCommandHandler : BaseCommandHandler
    {
        /// <summary>
        /// One sender is created by the static constructor and shared by every instance of this
        /// handler.
        /// </summary>
        static K12AdapterQuestionSender sender;

        static AnswerAdapterSendQuestionCommandHandler()
        {
            sender = new K12AdapterQuestionSender();
        }
        /// <summary>
        /// The name "61" is passed to the base class and reused as this.Name when forwarding to the
        /// websocket server.
        /// </summary>
        public AnswerAdapterSendQuestionCommandHandler()
            : base("61")
        {
        }
        public override void Handle(string json)
        {
            //向答题处理器发送题目
            Console.WriteLine($"***收到题目，正在下发给基站");
            // Only the envelope is read here to get cmd; each branch then deserializes the json
            // again with its own data type.
            var model = JsonConvert.DeserializeObject<PadBasicModel>(json);
            if (model.cmd == 0)
            {
                var obj = JsonConvert.DeserializeObject<PadBasicModel<SendQuestion>>(json);
                if (obj.data == null)
                {
                    return;
                }
                // Question cmd 0–3 starts a question and stores it, 6 and above clears the stored
                // question, and 4 or 5 leave it unchanged.
                if (obj.data.cmd >= 0 && obj.data.cmd <= 3)
                {
                    QuestionAdapterConstant.Question = obj.data;
                }
                else if (obj.data.cmd >= 6)
                {
                    QuestionAdapterConstant.Question = null;
                }
                // The URL is filled in before sender.Send, so the base station receives the
                // resolved address.
                if (!string.IsNullOrWhiteSpace(obj.data.fileName))
                {
                    obj.data.url = K12FilePathConstants.GetFileUrlAddress(obj.data.fileName, FileNames.CloudTeach);
                }
                // Events follow the same ranges, but only cmd exactly 6 publishes the end event;
                // cmd 7 and above clear the question without it.
                if (obj.data.cmd >= 0 && obj.data.cmd <= 3)
                {
                    EventBusManager.Instance.Publish(new AdpaterQuestionSendModel());
                }
                else if (obj.data.cmd == 6)
                {
                    EventBusManager.Instance.Publish(new AdpaterEndQuestionModel());
                }

                // Any cmd up to 3, negative values included, empties both answer caches so a new
                // question starts with no earlier answers.
                if (obj.data.cmd <= 3)
                {
                    CloudRoomAnswerCache.Answers.Clear();
                    CloudRoomAnswerCache.CloudAnswers.Clear();
                }

                // A main classroom in class without a websocket connection publishes a failure
                // result and returns before anything reaches the base station. The question events
                // and cache clearing above have already happened.
                if (CacheCloudClassroom.IsMainClassroom && CacheCloudClassroom.IsAttendClass && !WebSocketManager.Instance.IsWebsocketConnect)
                {
                    K12SmartLessonForPad.EventBus.EventBusManager.Instance.Publish(new DistrubteQuestionResultEventData(obj.data.cmd, "没有连上云平台"));
                    return;
                }
                // A non-empty string returned by Send is treated as error text. It is published as
                // the result and the cloud steps below are skipped.
                var result = sender.Send(obj.data);
                if (!string.IsNullOrWhiteSpace(result))
                {
                    K12SmartLessonForPad.EventBus.EventBusManager.Instance.Publish(new DistrubteQuestionResultEventData(obj.data.cmd, result));
                    return;
                }

                // Only a sub classroom (not main) that is attending class forwards the question
                // and records the confirmation message.
                if (!CacheCloudClassroom.IsMainClassroom && CacheCloudClassroom.IsAttendClass && obj.data.cmd <= 3)
                {
                    //主教室下发题目
                    EventBusManager.Instance.Publish(new CloudRoomAdapterQuestionSend(obj.data));
                    //云平台消息记录
                    WebSocketManager.Instance.AddConfirmQuestionReceiveMessage();
                }
                if (!CacheCloudClassroom.IsMainClassroom && CacheCloudClassroom.IsAttendClass && obj.data.cmd == 6)
                {
                    //云平台消息记录
                    WebSocketManager.Instance.AddStudentAdapterAnswerMessage();
                }
                //课堂提交答案
                if(CacheCloudClassroom.IsAttendClass && obj.data.cmd == 6)
                {
                    // Unlike the two blocks above, answers are submitted in both main and sub
                    // classrooms whenever class is attended and cmd is 6.
                    EventBusManager.Instance.Publish(new CloudRoomSubmitAnswers());
                }
                Console.WriteLine("向答题器下发答题");
            }
            //重复答题
            else if (model.cmd == 1)
            {
                // The repeat payload is only checked for null; its contents are not passed on.
                var obj = JsonConvert.DeserializeObject<PadBasicModel<Data.Dto.Models.AnswerAdapter.RepeatReceiveQuestion>>(json);
                if (obj.data == null)
                {
                    return;
                }
                K12DeviceManager.Instance.PadRepeateSend();
            }
            //提示信息
            else if (model.cmd == 2)
            {
                var obj = JsonConvert.DeserializeObject<PadBasicModel<JObject>>(json);
                // For cmd 2 the integer "flag" is read from the untyped data object.
                int flag = obj.data["flag"].Value<int>();
                EventBusManager.Instance.Publish(new TipMessageModel() { flag = flag });
            }
        }

        /// <summary>
        /// Only envelope cmd 0 and 1 are forwarded to the server; other cmds are dropped.
        /// </summary>
        protected override void SendToServer(string json)
        {
            var model = JsonConvert.DeserializeObject<PadBasicModel>(json);
            if (model.cmd == 0 || model.cmd == 1)
            {
                var obj = JsonConvert.DeserializeObject<PadBasicModel<SendQuestion>>(json);
                // filePath stays empty unless the name resolves inside the upload folder, and
                // File.Exists returns false for an empty path, so no upload happens in that case.
                string filePath = string.Empty;
                if (!string.IsNullOrWhiteSpace(obj.data.fileName))
                {
                    string combined = Path.Combine(K12FilePathConstants.UploadFilePath, obj.data.fileName);
                    // Path.Combine returns the second argument alone when it is rooted. A name
                    // like "..\x" or an absolute path is therefore resolved and then rejected if
                    // it leaves the folder.
                    if (IsInsideUploadFolder(combined))
                    {
                        filePath = combined;
                    }
                }
                string sendJson = json;
                if (File.Exists(filePath))
                {
                    //上传文件到服务器
                    var cloudFile = WebSocketManager.Instance.CloudFileUpload(filePath);
                    // The local name is replaced by the value returned from the upload and the
                    // json is reserialized, so the server receives the cloud reference.
                    obj.data.fileName = cloudFile;
                    sendJson = JsonConvert.SerializeObject(obj);
                    WebSocketUploadFileModel wd = new WebSocketUploadFileModel(cloudFile);
                    WebSocketManager.Instance.AddFileUploadMessage(wd);
                }
                // Count() counts the characters of the string; json with 100000 or more characters
                // goes through SendFileToServer instead of a direct message.
                if (sendJson.Count() >= 100000)
                {
                    SendFileToServer(obj, sendJson);
                    return;
                }
                SendCommandToServer(obj, sendJson);
            }
        }

        private static bool IsInsideUploadFolder(string path)
        {
            try
            {
                string basePath = string.IsNullOrEmpty(K12FilePathConstants.UploadFilePath)
                    ? Directory.GetCurrentDirectory()
                    : Path.GetFullPath(K12FilePathConstants.UploadFilePath);
                if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    basePath += Path.DirectorySeparatorChar;
                }
                return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the json to "&lt;RoomId&gt;_yyyyMMddHHmmss.json" in the upload folder, uploads it
        /// and records an adapter file message. The name has one-second resolution, so two calls in
        /// the same second write to the same file.
        /// </summary>
        private void SendFileToServer(PadBasicModel<SendQuestion> model, string json)
        {
            string filePath = Path.Combine(K12FilePathConstants.UploadFilePath, CacheCloudClassroom.RoomId.ToString() + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".json");
            File.WriteAllText(filePath, json, System.Text.Encoding.UTF8);
            var cloudFile = WebSocketManager.Instance.CloudFileUpload(filePath);
            WebSocketUploadFileModel wd = new WebSocketUploadFileModel(cloudFile);
            WebSocketManager.Instance.AddAdapterFileSendMessage(wd);

            // A question message is recorded only for envelope cmd 0 and question cmds other than
            // 4 and 5. The third argument is true for cmds below 6 and false for 6 and above.
            if (model.cmd == 0 && model.data != null)
            {
                if (model.data.cmd == 4 || model.data.cmd == 5)
                {
                    return;
                }
                WebSocketQuestion m = new WebSocketQuestion(this.Name, json, model.data.cmd < 6, model.data.fileName, cloudFile);
                WebSocketManager.Instance.AddQuestionMessage(m);
            }
        }
        private void SendCommandToServer(PadBasicModel<SendQuestion> model, string json)
        {
            // Short json goes straight into the message queue; the question record below follows
            // the same rules as SendFileToServer but has no cloud file.
            WebSocketManager.Instance.AddMessage(this.Name, json);
            if (model.cmd == 0 && model.data != null)
            {
                if (model.data.cmd == 4 || model.data.cmd == 5)
                {
                    return;
                }
                WebSocketQuestion m = new WebSocketQuestion(this.Name, json, model.data.cmd < 6, model.data.fileName);
                WebSocketManager.Instance.AddQuestionMessage(m);
            }
        }
    }
}
