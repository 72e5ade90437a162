/*
 * Declares a service that handles course file upload, expired-file cleanup and file query events,
 * and can record a file or directory and clear expired files.
 */
using K12SmartLessonForPad.Data.Contact.DbModels;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Services.Interfaces
{
    public interface ICourseFileService : IEventHandler<CourseFileUploadInfo>, IEventHandler<ClearExpiredFile>, IEventHandler<GetCourseFileInfo>
    {
        bool AddOrUpdateFileRecord(string fullName, string title, bool isDir = false);

        void ClearExpiredFiles();
    }
}
