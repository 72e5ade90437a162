/*
 * Tracks courseware files and folders kept for a teacher, keyed by full path, and removes them
 * once stale. Upload events go through AddOrUpdateFileRecord, which stamps each record with
 * today's date. ClearExpiredFiles later deletes files, their rendered image folders and
 * directories whose stamp is 30 or more days old, then drops their records. Lookup events read a
 * record's title by path. A static lock shared by every instance serializes AddOrUpdateFileRecord,
 * while the cleanup and the lookup run without it.
 */
using K12SmartLessonForPad.Data.Contact.DbModels;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Platform;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Services;
using K12SmartLessonForPad.Services.Interfaces;
using System;
using System.IO;
using System.Linq;



namespace K12SmartLessonForPad.Services.Immp
{
    public class CourseFileService : ICourseFileService,
        IEventHandler<CourseFileUploadInfo>,
        IEventHandler<ClearExpiredFile>,
        IEventHandler<GetCourseFileInfo>
    {

        private static object _lock = new object();

        private IUnitOfWork mUnitOfWork;
        private ILogService mLogService;

        private Repository<TbCourseWareResource> mRepository;

        public CourseFileService()
        {
            mUnitOfWork = new UnitOfWork();
            mLogService = new LogService();
            mRepository = mUnitOfWork.Repository<TbCourseWareResource>();
        }

        /// <summary>
        ///     添加或更新云服务器课件文件记录
        /// </summary>
        /// <param name="fullName"></param>
        /// <param name="title"></param>
        /// <param name="isDir"></param>
        /// <returns></returns>
        public bool AddOrUpdateFileRecord(string fullName, string title, bool isDir = false)
        {
            try
            {
                // The lock covers the lookup, the insert or update and the commit, so two calls
                // for the same path in this process cannot both find no record and each add one.
                lock (_lock)
                {
                    var rec = mRepository.First(p => p.FullName == fullName);

                    if (rec == null)
                    {
                        rec = new TbCourseWareResource();
						rec.FullName = fullName;				
						// The owner comes from the teacher cached at login. Timestamps keep only
						// the date, which is what the 30-day cutoff compares against.
						rec.TeacherId = CacheDataFactory.TeacherKid;
						rec.Title = title;		
						rec.DateAdded = DateTime.Now.Date;
						rec.DateUpdated = DateTime.Now.Date;
						rec.IsDir = isDir;

                        mRepository.Add(rec);
                    }
                    else
                    {
                        // An existing record gets only a new date and title; FullName, IsDir and
                        // TeacherId stay as first stored.
                        rec.DateUpdated = DateTime.Now.Date;
                        rec.Title = title;

                        mRepository.Update(rec);
                    }

                    mUnitOfWork.Commit();
                }

                return true;
            }
            catch (Exception ex)
            {
                mLogService.WriteLog(GetType(), ex);

                return false;
            }
        }

        /// <summary>
        /// 清除时间超过30天的课件文件记录
        /// </summary>
        public void ClearExpiredFiles()
        {
            try
            {
                var now = DateTime.Now;
				now = now.Date;
				// The cutoff is midnight 30 days before today and the test is <=, so a record
				// stamped exactly 30 days ago is removed.
				var compareDateTime = now.AddDays(-30);
                var list = mRepository.Find(p => p.DateUpdated <= compareDateTime).ToList();

                list.ForEach(p =>
                {
                    if (!p.IsDir)
                    {
                        if (File.Exists(p.FullName))
                        {
                            File.Delete(p.FullName);
                        }

                       // The image folder name is the extension without its dot, an underscore,
                       // then the base name. For lesson.pptx, splitting .pptx gives an empty part
                       // and pptx, so the folder is pptx_lesson; a file with no extension gives
                       // _lesson.
                       var folderName = Path.GetExtension(p.FullName).Split('.').LastOrDefault() + "_" + Path.GetFileNameWithoutExtension(p.FullName);
                       var folderPath = Path.Combine(K12FilePathConstants.GetDocumentImageFilePath(p.TeacherId.ToString()), folderName);

                        if (Directory.Exists(folderPath))
                        {

                            Directory.Delete(folderPath, true);
                        }
                    }
                    else
                    {
                        // Errors while deleting a directory are ignored so the pass goes on with
                        // the remaining records.
                        try
                        {
                            if (Directory.Exists(p.FullName))
                            {

                                Directory.Delete(p.FullName, true);
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                });

                // Records are deleted only after every file step has run; an exception before
                // Commit ends the pass with nothing logged.
                list.ForEach(item => mRepository.Delete(item));

                mUnitOfWork.Commit();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 获取文件记录
        /// </summary>
        /// <param name="fullName"></param>
        /// <returns></returns>
        private TbCourseWareResource Get(string fullName)
        {
            try
            {
                return mRepository.First(p => p.FullName == fullName);
            }
            catch (Exception ex)
            {
                // Any failure reading the record becomes null, which the lookup handler treats as
                // not found.
                return null;
            }
        }




        public CourseFileUploadInfo EventHandle(CourseFileUploadInfo evt)
        {

            this.AddOrUpdateFileRecord(evt.FullName, evt.Title, evt.IsDir);
            return evt;
        }

        public ClearExpiredFile EventHandle(ClearExpiredFile evt)
        {
            this.ClearExpiredFiles();
            return evt;
        }

        public GetCourseFileInfo EventHandle(GetCourseFileInfo evt)
        {
            var file = this.Get(evt.FullName);
            if (file != null)
            {
                // Title is set only when a record exists; otherwise the event keeps whatever title
                // it arrived with.
                evt.Title = file.Title;
            }

            return evt;
        }
    }
}
