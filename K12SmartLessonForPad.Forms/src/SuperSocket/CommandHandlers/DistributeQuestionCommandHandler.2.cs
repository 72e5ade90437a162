using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.CoursewareModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLesson.Common.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 下发问题命令
    /// </summary>
    public class DistributeQuestionCommandHandler : BaseHistoryRecordCommandHandler<JObject>
    {
        public DistributeQuestionCommandHandler(K12SocketSession session, string name) : base(session, name)
        {
        }

        /// <summary>
        /// Returns the package to broadcast, or null when nothing should go to all students.
        /// </summary>
        public override byte[] HandleMessage(JObject model)
        {
            int cmd = 0;
            string fileName = string.Empty;

            if (model.ContainsKey("cmd")) cmd = model["cmd"].Value<int>();
            // TrimEnd removes trailing spaces a tablet may send, so the path and URL built from
            // fileName match the stored file.
            if (model.ContainsKey("fileName")) fileName = ((Object)model["fileName"]).ToString().TrimEnd();

            #region 课件拷贝

            //拷贝课件
            if (cmd == 0)
            {
                // classType 5 with cmd 0 copies the uploaded courseware to the desktop. This runs
                // on every PC type, before the teacher-only check.
                if (((Object)model["classType"])?.ToString() == "5")
                {
                    var fullName = Path.Combine(K12FilePathConstants.UploadFilePath, fileName);
                    if (IsInUploadFolder(fullName))
                    {
                        EventBusManager.Instance.Publish(new CopyFileToDesktop() { FullName = fullName });
                    }
                }
            }

            #endregion 课件拷贝

            // Only a teacher PC broadcasts questions. Other PC types stop after the copy step.
            if (CacheDataFactory.Type != PCUsageType.Teacher)
                return null;

            //发送给未抢答学生
            if (cmd == 0)
            {
                // The URL is rewritten to this desktop's file address so students download from
                // this PC. An empty fileName leaves any existing url as sent.
                if (!string.IsNullOrWhiteSpace(fileName))
                {
                    var vedioAddress = K12FilePathConstants.GetFileUrlAddress(
                        fileName, FileNames.Desktop);
                    if (!model.ContainsKey("url"))
                    {
                        model.Add("url", vedioAddress);
                    }
                    else
                    {
                        model["url"] = vedioAddress;
                    }
                }

                if (model.ContainsKey("version"))
                {
                    // A fresh millisecond timestamp such as "20240101093015123" is stored as
                    // version, so every resend counts as a new question.
                    model["version"] = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                }
                else
                {
                    model.Add("version", DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                }

                var buffer = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(model), Name);
                //抢答重置房间号
                EventBusManager.Instance.Publish(new SendMessageModel());
                return buffer;
            }
            //发送给抢答学生
            else if (cmd == 1)
            {
                // cmd 1 goes to one answering student through the event bus and never to all
                // clients. A missing kid key throws.
                var kid = model["kid"].Value<string>();
                var message = new StudentReceiveQuestion(0, kid);
                EventBusManager.Instance.Publish(message);
            }
            return null;
        }

        private static bool IsInUploadFolder(string fullName)
        {
            var basePath = K12FilePathConstants.UploadFilePath;
            var baseDir = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseDir += Path.DirectorySeparatorChar;
            return Path.GetFullPath(fullName).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Grouping PCs keep no history. Only cmd 0 question packets are recorded.
        /// </summary>
        public override void PublishHistoryPackage(JObject model, byte[] package, List<string> successKids)
        {
            if (CacheDataFactory.Type == PCUsageType.Grouping)
                return;

            int cmd = 0;
            if (model.ContainsKey("cmd")) cmd = model["cmd"].Value<int>();

            //下发问题的包
            if (cmd == 0)
            {
                bool exitClassType = model.ContainsKey("classType");
                string classText = string.Empty;

                //下发给学生的消息但未抢答的消息
                if (exitClassType)
                {
                    classText = ((Object)model["classType"]).ToString();
                    // classTypes 1 to 4 and 6 are stored as question history keyed by version.
                    // Others, including 5, go into the general history with the kids that got
                    // them.
                    if (classText == "1" || classText == "2" || classText == "3" || classText == "4" || classText == "6")
                    {
                        string commandVersion = string.Empty;
                        if (model.ContainsKey("version"))
                        {
                            commandVersion = ((Object)model["version"]).ToString();
                        }
                        var questionPackageModel = new QuestionHistoryDataPackageModel(package, commandVersion);
                        EventBusManager.Instance.Publish(questionPackageModel);
                        return; //下发消息，特殊处理后不需要join发送给学生
                    }
                }


                var baseDataPackageModel = new HistoryDataPackageModel(Name, package, successKids);
                EventBusManager.Instance.Publish(baseDataPackageModel);
            }
        }
    }
}
