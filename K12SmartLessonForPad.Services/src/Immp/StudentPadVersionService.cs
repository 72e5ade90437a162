/*
 * A database-backed version of the pad version service, using a repository and unit of work
 * instead of an XML file. It handles the same query and upgrade events and looks records up by
 * client type. The class is marked obsolete with error set, so any code that references it fails
 * to compile. Its attribute message says the way StudentPadVersionCommand obtains the course id
 * and name would have to change before it could be enabled.
 */
using K12SmartLessonForPad.Data.Contact.DbModels;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.ConnectModels;
using K12SmartLessonForPad.Data.Platform;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Services.Immp;
using K12SmartLessonForPad.Services.Interfaces;
using System;
using System.Linq;

namespace K12SmartLessonForPad.Services.Immp
{
    [Obsolete("如果启动则StudentPadVersionCommand中获取courseId和courseName的方式要改.又添加了更新描述", true)]
    public class StudentPadVersionService : IStudentPadVersionService
    {
        private readonly Repository<TbStudentPadVersion> _studentPadVersionRepository;
        private IUnitOfWork _unitOfWork;
        private ILogService _logService;

        public StudentPadVersionService()
        {
            // Each instance creates its own unit of work; the repository is taken from it, so adds
            // and edits are saved by that unit's Commit.
            _unitOfWork = new UnitOfWork();
            _studentPadVersionRepository = _unitOfWork.Repository<TbStudentPadVersion>();
            _logService = new LogService();
        }

        /// <summary>
        /// Same dispatch as the XML-based service: Query reads, Upgrade writes the DicVersion entry
        /// keyed by the request's ClientType, and everything else gives null.
        /// </summary>
        public StudentPadVersionInfo EventHandle(StudentPadVersionInfo studentPadVersion)
        {
            if (studentPadVersion.ControlType == ControlTypes.Query)
            {
                return GetVersion(studentPadVersion);
            }
            else if (studentPadVersion.ControlType == ControlTypes.Upgrade)
            {
                var model = studentPadVersion.DicVersion[(ClientTypes)studentPadVersion.ClientType];
                if (UpdateVersion(model.Version, model.ApkName, studentPadVersion.ClientType,model.course_id,model.course_name,model.mandatory,model.description))
                {
                    studentPadVersion.Result = ResultType.Success;
                    return studentPadVersion;
                }
            }
            return null;
        }

        public StudentPadVersionInfo GetVersion(StudentPadVersionInfo requestModel)
        {
            try
            {
                var svm = new StudentPadVersionInfo();
                var model = _studentPadVersionRepository.GetAll();
                // When there are no rows, a message is logged and null is returned, matching the
                // XML service's empty case.
                if(model.Count()>0)
                {
                    svm.ControlType = ControlTypes.Query;
                    svm.Result = ResultType.Success;
                    foreach (var item in model)
                    {
                        // If several rows share a client type, the last one enumerated overwrites
                        // the earlier ones in the dictionary.
                        svm.DicVersion[(ClientTypes)item.ClientType] = new PadVersionDetailInfo { Version = item.PadVersion, ApkName = item.ApkName, course_id=item.course_id, course_name=item.course_name,description =item.description};
                    }
                    _logService.WriteLog(typeof(StudentPadVersionService), "查询版本信息成功:");
                    return svm;
                }
                _logService.WriteLog(typeof(StudentPadVersionService), "未查询到版本信息:");
                return null;
            }
            catch (Exception ex)
            {
                // Only the innermost exception is logged, which is usually the database error
                // underneath wrapper exceptions.
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }
                _logService.WriteLog(typeof(StudentPadVersionService), ex);
                return null;
            }
        }

        public bool UpdateVersion(string version, string apkName, int clientType,string courseId,string courseName,int mandatory,string description)
        {
            bool result = true;
            try
            {
                // Only the first row for the client type is edited. The edit relies on the
                // repository tracking that row, so no explicit Update call is made before Commit.
                var model = _studentPadVersionRepository.Get(p => p.ClientType == clientType).FirstOrDefault();
                if (model != null)
                {
                    model.ApkName = apkName;
                    model.ClientType = clientType;
                    model.PadVersion = version;
                    // Edits stamp DateUpdated, while a new row gets DateAdded instead.
                    model.DateUpdated = DateTime.Now;
                    model.course_id = courseId;
                    model.course_name = courseName;
                    model.mandatory = mandatory;
                }
                else
                {
                    _studentPadVersionRepository.Add(new TbStudentPadVersion
                    {
                        ApkName = apkName,
                        PadVersion = version,
                        ClientType = clientType,
                        DateAdded = DateTime.Now,
                        course_id = courseId,
                        course_name = courseName,
                        mandatory = mandatory,
                    });
                }
                // One Commit saves either the edited row or the added one.
                _unitOfWork.Commit();
                _logService.WriteLog(typeof(StudentPadVersionService), "更新版本信息成功:");
            }
            catch (Exception ex)
            {
                result = false;
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }
                _logService.WriteLog(typeof(StudentPadVersionService), ex);
            }
            return result;
        }
    }
}
