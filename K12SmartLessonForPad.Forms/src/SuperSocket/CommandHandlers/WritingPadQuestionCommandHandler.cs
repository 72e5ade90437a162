using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.Models.WritePadModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.WritingPad;
using K12SmartLessonForPad.Forms.SuperSocket.CacheManagers;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Services.Immp;
using K12SmartLessonForPad.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 手写板下发试题
    /// </summary>
    public class WritingPadQuestionCommandHandler : BaseCommandHandler
    {

        private const string CMD = "cmd";
        private const string FILENAME = "fileName";//要批改的试卷名称(包名)
        private const string CLASSTYPE = "classType";//帮题类型
        private const string URL = "url";//下载地址
        private const string VERSION = "version";//试卷包版本号（教师端每点击下发一次生成一个版本号，时间格式“2015-07-18HH:mm：ss”）
        private const string COPYTODESKTOP = "copytodesktop";//是否同步教师端（0 不同步，1 同步）
        private const string SENDTOCLASS = "sendtoclass";//是否下发到班级（班级聊天消息提醒）（0 不下发， 1 下发）
        private const string QUESTIONTITLE = "classTitle";//试题名称
        private const string KIDS = "kids";

        /// <summary>
        /// Command "63".
        /// </summary>
        public WritingPadQuestionCommandHandler() : base("63")
        {

        }

        public override void Handle(string json)
        {
            try
            {
                //发送空指令清空老师端状态图
                EventBusManager.Instance.Publish(new SendMessageModel());
                // Questions come either inline in qJson or from a file in the upload directory.
                // Inline questions take precedence, and the file is then not read.
                DistributeQuestionModel model = JsonConvert.DeserializeObject<DistributeQuestionModel>(json);
                if (!string.IsNullOrWhiteSpace(model.qJson))
                {
                    List<QuestionModel> questions = JsonConvert.DeserializeObject<List<QuestionModel>>(model.qJson);
                    EventBusManager.Instance.Publish(new WritePadStartQuestionEventModel(model, questions));

                    return;
                }

                // Names that resolve outside the upload directory are refused and logged. A null
                // fileName makes Path.Combine throw, and the catch below logs it.
                var filePath = GetUploadFilePath(model.fileName);
                if (filePath == null)
                {
                    LoggerManager.LogInstance.InfoFormat("试题文件不在上传目录内:{0}", model.fileName);
                    return;
                }
                // The file must hold a JSON array of QuestionModel.
                var text = File.ReadAllText(filePath);
                List<QuestionModel> questionModels = JsonConvert.DeserializeObject<List<QuestionModel>>(text);


                EventBusManager.Instance.Publish(new WritePadStartQuestionEventModel(model, questionModels));

            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }

        /// <summary>
        /// Returns the full path only if it lies inside the upload directory, otherwise null. An
        /// empty base means the current directory.
        /// </summary>
        private static string GetUploadFilePath(string fileName)
        {
            string baseDir = K12FilePathConstants.UploadFilePath;
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            string fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            string prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
            // The comparison ignores case, as Windows paths do. An absolute fileName replaces the
            // base in Combine, so it passes only if it still lies under the base.
            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return fullPath;
        }
    }
}
