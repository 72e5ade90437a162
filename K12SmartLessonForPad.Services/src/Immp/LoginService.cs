/*
 * Records a teacher or student login in the database and, for teachers, sets the current session
 * values in CacheDataFactory. A teacher login is upserted by Kid and becomes the cached teacher. A
 * student login is accepted only if its Kid is in the cached student list, and is then upserted
 * under the cached teacher. The work runs under a static lock shared by every instance and ends
 * with one Commit, and any exception is reported through the event's Result.
 */
using K12SmartLessonForPad.Data.Contact.DbModels;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Platform;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Services.Interfaces;
using System;
using System.Linq;

namespace K12SmartLessonForPad.Services.Immp
{
    public class LoginService : ILoginService, IEventHandler<LoginInfo>
    {
        private static object _lock = new object();

        /// <summary>
        /// 登录学生仓储
        /// </summary>
        private readonly Repository<TbStudent> _studentRepository;

        /// <summary>
        /// 登录老师仓储
        /// </summary>
        private readonly Repository<TbTeacher> _teacherRepository;

        /// <summary>
        ///     工作单元
        /// </summary>
        private IUnitOfWork _unitOfWork;
        private ILogService _logService;

        public LoginService()
        {
            _unitOfWork = new UnitOfWork();
            _teacherRepository = _unitOfWork.Repository<TbTeacher>();
            _studentRepository = _unitOfWork.Repository<TbStudent>();
            _logService = new LogService();
        }

        /// <summary>
        /// 添加登录信息
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public LoginInfo EventHandle(LoginInfo evt)
        {
            try
            {
                lock (_lock)
                {
                    // Only T and S are handled. Any other Type skips both branches, still commits
                    // and logs success, and leaves Result as it arrived.
                    if (evt.Type == "T")
                    {
                        var tmp = _teacherRepository.Get(p => p.Kid == evt.Kid).FirstOrDefault();
                        if (tmp != null)
                        {
                            // A returning teacher only gets a new DateUpdated; the stored name and
                            // class are not refreshed from the event.
                            tmp.DateUpdated = DateTime.Now;
                        }
                        else
                        {
                            var obj = new TbTeacher
                            {
                                ClassName = evt.ClassName,
                                ClassId = evt.ClassId,
                                Kid = evt.Kid,
                                TeacherName = evt.Name,
                                 DateAdded  =DateTime.Now
                            };

                            _teacherRepository.Add(obj);
                        }

                        // The cache is set for new and returning teachers alike, so students added
                        // later are linked to this TeacherKid.
                        CacheDataFactory.TeacherKid = evt.Kid;
                        CacheDataFactory.ClassId = evt.ClassId;
                        CacheDataFactory.ClassName = evt.ClassName;
                        CacheDataFactory.TeacherName = evt.Name;
                    
                        evt.Result = ResultType.Success;
                    }
                    else if (evt.Type == "S")
                    {
                        // A student must already be in the cached class list before any row is
                        // written; otherwise Result is Fail, though Commit still runs.
                        if (CacheDataFactory.StudentList.FirstOrDefault(p => p.Kid == evt.Kid) != null)
                        {
                            var tmp = _studentRepository.Get(p => p.StudentKid == evt.Kid).FirstOrDefault();

                            if (tmp != null)
                            {
                                // 更新姓名
                                if (!string.IsNullOrWhiteSpace(evt.Name))
                                {
                                    tmp.StudentName = evt.Name;
                                }
                                tmp.DateUpdated = DateTime.Now;

                                // A stored name that is null or whitespace is normalized to an
                                // empty string. A blank name in the event never overwrites the
                                // stored one.
                                if (string.IsNullOrWhiteSpace(tmp.StudentName))
                                {
                                    tmp.StudentName = "";
                                }
                            }
                            else
                            {
                                // A new student is linked to the teacher cached by the last
                                // teacher login, not to any teacher field in the event.
                                var obj = new TbStudent
                                {
                                    TeacherKid = CacheDataFactory.TeacherKid,
                                    ClassId = evt.ClassId,
                                    StudentKid = evt.Kid,
                                    StudentName = evt.Name,
                                    DateAdded = DateTime.Now
                                };

                                // The same empty-string rule applies to new rows when the event
                                // carries no usable name.
                                if (string.IsNullOrWhiteSpace(obj.StudentName))
                                {
                                    obj.StudentName = "";
                                }
                                _studentRepository.Add(obj);
                            }

                            evt.Result = ResultType.Success;
                        }
                        else
                        {
                            evt.Result = ResultType.Fail;
                        }
                    }

                    _unitOfWork.Commit();
                    _logService.WriteLog(typeof(LoginService), "添加登录信息成功:");

                    return evt;
                }
            }
            catch (Exception ex)
            {
                // Walking InnerException to the end logs the root cause instead of its wrapper.
                // Result becomes DBError for any exception, not only database ones.
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }

                _logService.WriteLog(typeof(LoginService), ex);
                evt.Result = ResultType.DBError;

                return evt;
            }
        }

        private void AddStudent(LoginInfo loginInfo)
        {
        }

        private void AddTeacher(LoginInfo loginInfo)
        {
        }

    }
}
