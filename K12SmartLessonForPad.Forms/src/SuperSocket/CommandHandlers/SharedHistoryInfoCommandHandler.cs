using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.FilesModels;
using K12SmartLessonForPad.EventBus;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class SharedHistoryInfoCommandHandler: BaseCommandHandler
    {
        public SharedHistoryInfoCommandHandler() : base("47")
        {
        }

        public override void Handle(string json)
        {
            // The subscriber fills in the history. The reply is sent from Callback, and only on
            // success.
            EventBusManager.Instance.Publish(new SharedHistoryInfo { TeacherId = CacheDataFactory.TeacherKid ,  ClassId= CacheDataFactory.ClassId}, Callback);
        }

        private void Callback(SharedHistoryInfo info, bool bl, System.Exception ex)
        {
            if (bl)
            {
                List <BatchShareRecord> batch = new List<BatchShareRecord>();
                // A record is kept only if a file with its name exists in the upload folder.
                // Batches left with no records are dropped before the reply.
                info.Batchs.ForEach(p=> 
                {
                    var students = new List<StudentShareRecordInfo>() ;
                    p.Records.ForEach(t=> 
                    {
                        // Only the file name is used. For example, "a/b/x.png" is checked as x.png
                        // inside UploadFilePath.
                        string FileName = Path.GetFileName(t.FullName);
                        if (File.Exists(Path.Combine(K12FilePathConstants.UploadFilePath, FileName)))
                            students.Add(t);
                    });
                    p.Records = students;
                    if(students.Count>0)
                        batch.Add(p);
                });
                info.Batchs = batch;
                K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(
                   JsonConvert.SerializeObject(info), Name));
            }
        }
    }
}
