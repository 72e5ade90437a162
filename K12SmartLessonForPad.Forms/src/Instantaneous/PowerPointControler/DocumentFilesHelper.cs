/*
 * Reports document conversion progress to the teacher session. VerifyFile prepares a page-image
 * folder or counts the files already in it. The two send methods build a short JSON text, wrap it
 * with PackageHelper.MessageToBytes under message code "23", and pass it to
 * K12SessionFactory.SendMessageToTeacher.
 */
using System;
using System.IO;
using System.Linq;
using System.Timers;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.SuperSocket;

namespace K12SmartLessonForPad.Forms.Instantaneous.PowerPointControler
{
    public class DocumentFilesHelper
    {
        /// <summary>
        /// 验证路径，用于重新打开时
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static int VerifyFile(string file)
        {
            // A missing folder is created and reported as holding zero files, so conversion of
            // that document starts at page 1.
            if (!Directory.Exists(file))
            {
                Directory.CreateDirectory(file);
                return 0;
            }
            // Counts only files directly in the folder; ConvertPDFtoImage uses this count to
            // decide which page to resume from.
            return Directory.GetFiles(file).Count();
        }

        public static void SendDocumentInformation(int totalCount, int currentCount, string file)
        {
            // The URL is the page pictures' folder link with the document folder name appended.
            var address = K12FilePathConstants.GetFileUrlAddress("", FileNames.UploadFilePath) + file;
            var doc =
                $"{{\"TotalCount\":{totalCount},\"TotalCount\":{totalCount},\"CurrentCount\":{currentCount},\"Url\":\"{address}\",\"Result\":\"Success\"}}";

            var data = K12SmartLesson.Common.Helpers.PackageHelper.MessageToBytes(doc, "23");
            Console.WriteLine(doc);
            K12SessionFactory.SendMessageToTeacher(data);
        }

        public static void SendErrorMessage(string error)
        {
            // The reply holds only a Result of Error and uses the same code "23" as progress
            // replies.
            var doc =
                $"{{\"Result\":\"Error\"}}";

            var data = K12SmartLesson.Common.Helpers.PackageHelper.MessageToBytes(doc, "23");
            K12SessionFactory.SendMessageToTeacher(data);
        }
    }
}
