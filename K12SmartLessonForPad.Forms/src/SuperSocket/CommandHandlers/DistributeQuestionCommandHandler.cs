using System;
using System.Collections.Generic;
using System.IO;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.CoursewareModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.CloudClassroom;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.Models.Websocket;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SuperSocket.SocketBase;
using K12SmartLesson.Common.Helpers;
using DataCache = K12SmartLessonForPad.Data.Dto.DataCache;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// Command "40": hands out a question or file. Only the teacher role rebroadcasts it. Other
    /// roles act only on the copy-to-desktop part, and a student receipt (cmd 1) is passed on as an
    /// event.
    /// </summary>
    public class DistributeQuestionCommandHandler : BaseHistoryRecordCommandHandler<JObject>
    {
        private const string CMD = "cmd";
        private const string FILENAME = "fileName";
        private const string CLASSTYPE = "classType";
        private const string URL = "url";
        private const string VERSION = "version";
        private const string COPYTODESKTOP = "copytodesktop";
        private const string SENDTOCLASS = "sendtoclass";
        private const string QUESTIONTITLE = "classTitle";
        private const string KIDS = "kids";
        private const string CORRECTINGTYPE = "correctingtype";

        public DistributeQuestionCommandHandler()
            : base("40")
        {
        }

        /// <summary>
        /// Mutates the incoming JObject in place by setting "url" and "version". Handle and
        /// PublishHistoryPackage later read this same object. Returns null (nothing to send) for
        /// non-teacher roles and for cmd 1.
        /// </summary>
        public override byte[] HandleMessage(JObject model)
        {
            int cmd = 0;
            string fileName = string.Empty;
            if (model.ContainsKey(CMD))
            {
                cmd = model[CMD].Value<int>();
            }
            if (model.ContainsKey(FILENAME))
            {
                fileName = model[FILENAME].ToString().TrimEnd();
            }

            if (model.ContainsKey(QUESTIONTITLE))
            {
                DataCache.AnswerAdapter.CacheQuestion.PadQuestionTitle = model[QUESTIONTITLE].ToString();
            }

            if (model.ContainsKey(CORRECTINGTYPE))
            {
                DataCache.CacheStatus.CurrentQuestionCorrectingType =
                    (DataCache.CacheStatus.QuestionCorrectingType)(model[CORRECTINGTYPE].Value<int>());
            }

            // On a Student device the "copytodesktop" key is ignored and copying always happens.
            // Elsewhere the flag is inverted: a value of 0 means copy, and any other value means
            // skip.
            var copytodesktop = true;
            if (CacheDataFactory.Type != PCUsageType.Student)
            {
                if (model.ContainsKey(COPYTODESKTOP))
                {
                    copytodesktop = model[COPYTODESKTOP].Value<int>() == 0;
                }
            }
            if (cmd == 0 && model.ContainsKey(CLASSTYPE) && model[CLASSTYPE].ToString() == "5" && copytodesktop)
            {
                // Null when fileName resolves outside the upload folder; in that case nothing is
                // copied.
                var uploadFilePath = GetUploadFilePath(fileName);
                if (uploadFilePath != null)
                {
                    EventBusManager.Instance.Publish(new CopyFileToDesktop() {FullName = uploadFilePath});
                }
            }

            // Everything below runs only on the teacher.
            if (CacheDataFactory.Type != PCUsageType.Teacher)
            {
                return null;
            }

            if (cmd == 0 || cmd == 2)
            {
                if (!string.IsNullOrWhiteSpace(fileName))
                {
                    // Any "url" sent by the tablet is always replaced with the address built from
                    // the file name.
                    var downloadUrl = K12FilePathConstants.GetFileUrlAddress(fileName, FileNames.PaintingFileName);
                    if (!model.ContainsKey(URL))
                    {
                        model.Add(URL, downloadUrl);
                    }
                    else
                    {
                        model[URL] = downloadUrl;
                    }
                }

                // Fresh 17-digit local timestamp to the millisecond on every send, so a re-sent
                // question still gets a new version. For example, 14:05:09.123 ends in
                // "140509123".
                if (model.ContainsKey(VERSION))
                {
                    model[VERSION] = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                }
                else
                {
                    model.Add(VERSION, DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                }

                //当登录老师下发新题目的时候，需要清空已经存储的答案缓存
                if (cmd == 0)
                {
                    CloudRoomAnswerCache.Answers.Clear();
                    CloudRoomAnswerCache.CloudAnswers.Clear();
                }

                // Serialised only after url and version are set, so the package carries both.
                var package = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(model), Name);

                //重置推屏管理器
                EventBusManager.Instance.Publish(new SendMessageModel());
                EventBusManager.Instance.Publish(new DistributeQuestionEventModel()
                {
                    Question = model
                });
                if (CacheCloudClassroom.IsAttendClass && !CacheCloudClassroom.IsMainClassroom)
                {
                    string cloudResourceInfo = JsonConvert.SerializeObject(model);
                    EventBusManager.Instance.Publish(new CloudRoomSendToTeacher((int)TeacherEventType.SendQuestion,
                        cloudResourceInfo));
                }

                if (CacheCloudClassroom.IsConnectCloud && !CacheCloudClassroom.IsMainClassroom)
                {
                    WebSocketManager.Instance.AddConfirmQuestionReceiveMessage();
                }

                LoggerManager.LogInstance.Info("我收到了PAD发来的题目");
                return package;
            }

            if (cmd == 1)
            {
                // A receipt without "kid" throws here; Handle catches and logs it.
                var kid = model["kid"].Value<string>();
                EventBusManager.Instance.Publish(new StudentReceiveQuestion(0, kid));
            }
            return null;
        }

        /// <summary>
        /// Students record nothing, and only new distributions (cmd 0) are recorded. Class types 1,
        /// 2, 3, 4 and 6 go to question history keyed by version. Type 5, any other type, or no
        /// type go to general history with the kids that received it.
        /// </summary>
        public override void PublishHistoryPackage(JObject model, byte[] package, List<string> successKids)
        {
            if (CacheDataFactory.Type == PCUsageType.Student)
            {
                return;
            }
            int cmd = 0;
            if (model.ContainsKey(CMD))
            {
                cmd = model[CMD].Value<int>();
            }

            if (cmd == 0)
            {
                var hasClassType = model.ContainsKey(CLASSTYPE);
                var classType = string.Empty;
                if (hasClassType)
                {
                    classType = model[CLASSTYPE].ToString();
                }

                if (hasClassType && (classType == "1" || classType == "2" || classType == "3" || classType == "4" ||
                                     classType == "6"))
                {
                    var version = string.Empty;
                    if (model.ContainsKey(VERSION))
                    {
                        version = model[VERSION].ToString();
                    }

                    var questionHistoryDataPackageModel = new QuestionHistoryDataPackageModel(package, version);
                    EventBusManager.Instance.Publish(questionHistoryDataPackageModel);
                }
                else
                {
                    var historyDataPackageModel = new HistoryDataPackageModel(Name, package, successKids);
                    EventBusManager.Instance.Publish(historyDataPackageModel);
                }
            }
        }

        public override void Handle(string json)
        {
            try
            {
                var requestInfo = GetData(json);
                var packageData = HandleMessage(requestInfo);
                if (packageData == null)
                {
                    return;
                }

                int cmd = 0;
                if (requestInfo.ContainsKey(CMD))
                {
                    cmd = requestInfo[CMD].Value<int>();
                }

                if (cmd == 0)
                {
                    int sendtocalss = 0;
                    if (requestInfo.ContainsKey(SENDTOCLASS))
                    {
                        sendtocalss = requestInfo[SENDTOCLASS].Value<int>();
                    }

                    // A nonzero "sendtoclass" sends nothing and records no history. The side
                    // effects in HandleMessage have already run by this point.
                    if (sendtocalss != 0)
                    {
                        return;
                    }
                    // Order matters: send first, so the kids that succeeded can be stored in
                    // history after EndHandle.
                    var successKids = K12SessionFactory.SendMessageAllClient(packageData);
                    EndHandle(requestInfo);
                    PublishHistoryPackage(requestInfo, packageData, successKids);
                }
                else if (cmd == 2)
                {
                    // cmd 2 goes only to the listed kids, with no EndHandle and no history. A
                    // missing or empty "kids" list sends nothing.
                    var targetKids = new List<string>();
                    if (requestInfo.ContainsKey(KIDS))
                    {
                        var kidTokens = requestInfo[KIDS].Children();
                        foreach (var kidToken in kidTokens)
                        {
                            targetKids.Add(kidToken.Value<string>());
                        }
                    }

                    if (targetKids.Count > 0)
                    {
                        targetKids.ForEach(p => { K12SessionFactory.SendMessageByKid(p, packageData); });
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }

        /// <summary>
        /// Teacher only, cmd 0 only. If the named file exists inside the upload folder, it is
        /// uploaded and "fileName" is replaced by the returned URL before forwarding. The question
        /// message still carries the original file name.
        /// </summary>
        protected override void SendToServer(string json)
        {
            int cmd = 0;
            string fileName = string.Empty;
            var obj = (JObject) (JsonConvert.DeserializeObject(json));
            if (obj.ContainsKey(CMD))
            {
                cmd = obj[CMD].Value<int>();
            }
            if (obj.ContainsKey(FILENAME))
            {
                fileName = obj[FILENAME].Value<string>();
            }

            if (CacheDataFactory.Type != PCUsageType.Teacher)
            {
                return;
            }

            if (cmd == 0)
            {
                //判断云端是否含有这个文件
                string filePath = GetUploadFilePath(fileName);
                string sendStr = json;
                if (filePath != null && File.Exists(filePath))
                {
                    var fileUrl = WebSocketManager.Instance.CloudFileUpload(filePath);
                    obj[FILENAME] = fileUrl;
                    sendStr = JsonConvert.SerializeObject(obj);

                    var model = new WebSocketUploadFileModel(fileUrl);
                    WebSocketManager.Instance.AddFileUploadMessage(model);
                }

                WebSocketManager.Instance.AddMessage(Name, sendStr);
                var socketModel = new WebSocketQuestion(Name, sendStr, true,fileName);
                WebSocketManager.Instance.AddQuestionMessage(socketModel);
            }
        }

        /// <summary>
        /// Resolves fileName against the upload folder and returns null if the result lies outside
        /// it, for example "..\x" or a rooted path elsewhere. An empty upload folder setting means
        /// the current directory.
        /// </summary>
        private static string GetUploadFilePath(string fileName)
        {
            var baseFolder = K12FilePathConstants.UploadFilePath;
            // The trailing separator stops the prefix test from matching a sibling folder, e.g.
            // base "C:\Up" against "C:\Upload2\a.png".
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
                               .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) +
                           Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            // Case-insensitive because Windows paths are.
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
        }
    }
}
