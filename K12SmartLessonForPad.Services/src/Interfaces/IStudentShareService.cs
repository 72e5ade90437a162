/*
 * Declares a service that stores student share records, clears old ones, and handles share,
 * cleanup and history events.
 */
using K12SmartLessonForPad.Data.Contact.DbModels;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.ConnectModels;
using K12SmartLessonForPad.Data.Dto.Models.FilesModels;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Services.Interfaces
{
    public interface IStudentShareService:IEventHandler<StudentShareRecordInfo>, IEventHandler<ClearExpiredFile>, IEventHandler<SharedHistoryInfo>
    {
        bool AddShareRecord(TbStudentShare model);

        /// <summary>
        /// Removes share records whose last update falls on or before a cutoff.
        /// </summary>
        void ClearDeletedFile();
    }
}
