/*
 * Answers command "09" queries about whether a file exists. The name is combined with the upload
 * folder, and it counts as present only if it stays inside that folder and exists. A "09" package
 * with Result and FileName is sent back to the asking session, and the request is then published
 * on the event bus.
 */
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLesson.Common.Helpers;
using Newtonsoft.Json;
using System;
using System.IO;
namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class AskFileExistCommandHandler : BaseCommandHandler
    {
        private K12SocketSession session;
        public AskFileExistCommandHandler(K12SocketSession session)
            : base("09")
        {
            this.session = session;
        }
        public override void Handle(string json)
        {
            {
                AskFileExistInfo info = JsonConvert.DeserializeObject<AskFileExistInfo>(json);
                bool result = false;
                // A rooted or "..\"-style name resolves outside the folder and is reported as
                // missing, even if the file exists.
                string filePath = Path.Combine(K12FilePathConstants.UploadFilePath, info.FileName);
                if (IsInsideUploadFolder(filePath) && File.Exists(filePath))
                {
                    result = true;
                }
                // Result is a bool formatted by string.Format, so the reply carries "True" or
                // "False" as a quoted string, with FileName echoed as received.
                byte[] AskFileExistResultPackage = PackageHelper.MessageToBytes(string.Format("{{\"Result\":\"{0}\",\"FileName\":\"{1}\"}}", result, info.FileName), "09");
                session.Send(AskFileExistResultPackage, 0, AskFileExistResultPackage.Length);
                EventBusManager.Instance.Publish(info);
            }
        }

        /// <summary>
        /// Uses the same containment check as the send-question handler: the base path gets a
        /// trailing separator, the prefix is compared case-insensitively, and any exception yields
        /// false.
        /// </summary>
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
    }
}
