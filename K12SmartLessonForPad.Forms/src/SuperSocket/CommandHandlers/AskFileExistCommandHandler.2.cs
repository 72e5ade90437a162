using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLesson.Common.Helpers;
using Newtonsoft.Json;
using System;
using System.IO;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class AskFileExistCommandHandler : BaseCommandHandler
    {
        private K12SocketSession session;

        public AskFileExistCommandHandler(K12SocketSession session, string name) : base(name)
        {
            this.session = session;
        }

        /// <summary>
        /// Replies on the asking session with a "09" packet holding Result (True/False) and the
        /// echoed FileName, then publishes the query.
        /// </summary>
        protected override void Handle(string json)
        {
            var model = JsonConvert.DeserializeObject<AskFileExistInfo>(json);
            var result = false;
            var fullName = Path.Combine(K12FilePathConstants.UploadFilePath, model.FileName);
            // The path check runs before File.Exists, so a name such as "..\x" that resolves
            // outside the upload folder reports False without the disk being probed.
            if (IsInUploadFolder(fullName) && File.Exists(fullName))
            {
                result = true;
            }
            var package = PackageHelper.MessageToBytes(string.Format("{{\"Result\":\"{0}\",\"FileName\":\"{1}\"}}", result, model.FileName), "09");
            session.Send(package, 0, package.Length);
            //返回是否存在指定文件
            EventBusManager.Instance.Publish(model);
        }

        /// <summary>
        /// The separator is appended so a sibling such as "Upload2" does not pass as inside
        /// "Upload". The comparison ignores case, matching Windows paths.
        /// </summary>
        private static bool IsInUploadFolder(string fullName)
        {
            var basePath = K12FilePathConstants.UploadFilePath;
            var baseDir = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseDir += Path.DirectorySeparatorChar;
            return Path.GetFullPath(fullName).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }
    }
}
