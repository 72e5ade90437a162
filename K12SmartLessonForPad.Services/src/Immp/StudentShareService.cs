/*
 * Records which files students shared during a batch, tagging each record with the current
 * teacher, class and batch timestamp from CacheDataFactory. It also deletes records older than a
 * week, and answers history queries by grouping a teacher's records for a class into batches,
 * newest batch first. Three event-bus handlers wrap these operations.
 */
using K12SmartLessonForPad.Data.Contact.DbModels;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.ConnectModels;
using K12SmartLessonForPad.Data.Dto.Models.FilesModels;
using K12SmartLessonForPad.Data.Platform;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Services.Interfaces;
using K12SmartLessonForPad.Services.Utils;
using System;
using System.Linq;
using K12SmartLessonForPad.Data.Dto.DataCache;

namespace K12SmartLessonForPad.Services.Immp
{
    public class StudentShareService : IStudentShareService
    {
        /// <summary>
        /// Static, so adds from every instance of this service in the process are serialized even
        /// though each instance has its own unit of work.
        /// </summary>
        private static object _lock = new object();

        private readonly Repository<TbStudentShare> _studentShareRepository;
        private IUnitOfWork _unitOfWork;
        private ILogService _logService;

        public StudentShareService()
        {
            _unitOfWork = new UnitOfWork();
            _logService = new LogService();
            _studentShareRepository = _unitOfWork.Repository<TbStudentShare>();
        }

        public bool AddShareRecord(TbStudentShare model)
        {
            try
            {
                lock (_lock)
                {
                    // Id is reset to 0 so the store assigns a new key, and the teacher, class and
                    // batch come from the cached session rather than from the caller.
                    model.Id = 0;
                    model.DateAdded = model.DateUpdated = DateTime.Now;
                    model.BatchShareTimestamp = CacheDataFactory.BatchShareTimestamp;
                    model.TeacherId = CacheDataFactory.TeacherKid;
                    model.ClassId = CacheDataFactory.ClassId;
                    _studentShareRepository.Add(model);
                    _unitOfWork.Commit();
                }
                return true;
            }
            catch (Exception ex)
            {
                _logService.WriteLog(typeof(StudentShareService), ex);
                return false;
            }
        }

        public void ClearDeletedFile()
        {
            try
            {
                // The cutoff is midnight seven days before today. Run on any afternoon, it deletes
                // records last updated at or before 00:00 seven days earlier.
                var compareDateTime = DateTime.Now.Date.AddDays(-7);
                _studentShareRepository.Find(p => p.DateUpdated <= compareDateTime).ToList()
                    .ForEach(item =>
                    {
                        _studentShareRepository.Delete(item);
                    });
                // All deletions are saved in one Commit after the loop.
                _unitOfWork.Commit();
            }
            catch (Exception ex)
            {
                _logService.WriteLog(typeof(StudentShareService), ex);
            }
        }

        public StudentShareRecordInfo EventHandle(StudentShareRecordInfo evt)
        {
            var model = new TbStudentShare();
            model.FullName = evt.FullName;
            model.Kid = evt.Kid;
            // Only FullName and Kid are copied from the event. The add result is ignored, and the
            // event is returned unchanged either way.
            AddShareRecord(model);
            return evt;
        }

        public ClearExpiredFile EventHandle(ClearExpiredFile evt)
        {
            ClearDeletedFile();
            return evt;
        }

        public SharedHistoryInfo EventHandle(SharedHistoryInfo evt)
        {
            try
            {
                // Records are sorted by batch timestamp descending before grouping; GroupBy keeps
                // the order in which keys first appear, so batches come out newest first.
                foreach (var item in _studentShareRepository.Get(p => p.TeacherId == evt.TeacherId&&p.ClassId==evt.ClassId).OrderByDescending(p=>p.BatchShareTimestamp).GroupBy(p => p.BatchShareTimestamp))
                {
                    var records = item.ToList().Select(p => new StudentShareRecordInfo
                    {
                        Kid = p.Kid,
                        FullName = p.FullName,
                    }).ToList();
                    evt.Batchs.Add(new BatchShareRecord
                    {
                        Records = records,
                        SharedDateTime = TimeUtils.ConvertLongToDateTime(item.Key).ToString("yyyy-MM-dd HH:mm:ss"),
                        Timestamp = item.Key,
                    });
                }
                evt.Result = ResultType.Success;
            }
            catch (Exception ex)
            {
                // Batches added before an exception stay in evt.Batchs even though Result is set
                // to Fail.
                evt.Result = ResultType.Fail;
                _logService.WriteLog(typeof(StudentShareService), ex);
            }
            return evt;
        }
    }
}
