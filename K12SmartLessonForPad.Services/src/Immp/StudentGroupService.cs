/*
 * Stores and returns one free-form group information string per person Kid and class ID. A
 * StudentGroupInfo event is dispatched on Cmd: 1 stores through StoreGroupInformation, 2 reads
 * through GetGroupInformation, and the outcome is mapped onto the event's Result. Both methods use
 * the repository of the unit of work made in the constructor, commit through that unit of work,
 * and log failures instead of throwing.
 */
using K12SmartLessonForPad.Data.Contact.DbModels;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.ConnectModels;
using K12SmartLessonForPad.Data.Platform;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Services.Interfaces;
using System;
using System.Linq;

namespace K12SmartLessonForPad.Services.Immp
{
    public class StudentGroupService : IStudentGroupService,
        IEventHandler<StudentGroupInfo>
    {
        #region fields
        private readonly Repository<TbStudentGroup> _studentGroupRepository;

        private IUnitOfWork _unitOfWork;
        private ILogService _logService;
        #endregion

        #region construction

        public StudentGroupService()
        {
            _unitOfWork = new UnitOfWork();
            _studentGroupRepository = _unitOfWork.Repository<TbStudentGroup>();
            _logService = new LogService();

        }
        #endregion


        #region IEventHandler<StudentGroupInfo>

        public StudentGroupInfo EventHandle(StudentGroupInfo studentGroupInfo)
        {
            // For Cmd 1, a return of 0, from an exception or from a commit that reported 0, maps
            // to Fail. For Cmd 2, an empty result maps to NoDate. Any other Cmd returns null
            // instead of the event.
            if (studentGroupInfo.Cmd == 1)
            {
                int resultCode = StoreGroupInformation(studentGroupInfo.Kid, studentGroupInfo.ClassId, studentGroupInfo.Information);
                studentGroupInfo.Result = (resultCode == 0) ? (ResultType.Fail) : (ResultType.Success);
                return studentGroupInfo;
            }
            else if (studentGroupInfo.Cmd == 2)
            {

                var result = this.GetGroupInformation(studentGroupInfo.Kid, studentGroupInfo.ClassId);
                studentGroupInfo.Information = result;
                studentGroupInfo.Result = (string.IsNullOrEmpty(result)) ? (ResultType.NoDate) : (ResultType.Success);
                return studentGroupInfo;
            }

            return null;


        }


        #endregion

        #region IStudentGroupService

        /// <summary>
        /// 根据用户的kid,班级ID获取相应的分组信息
        /// </summary>
        /// <param name="kid">人员的唯一标识</param>
        /// <param name="classId">班级ID</param>
        /// <returns>分组信息</returns>
        public string GetGroupInformation(string kid, string classId)
        {
            try
            {

                // An exact Kid and ClassId match wins. Failing that, the first row for the Kid is
                // used only if its ClassId is blank; that row is moved into the requested class
                // and committed. For example, a row saved with no class and read for class A is
                // stored as class A from then on. A row for a different class yields an empty
                // string.
                var studentGroup = _studentGroupRepository.Get(p => p.Kid == kid && p.ClassId == classId).FirstOrDefault();

                if (studentGroup != null)
                {
                    return studentGroup.Information;
                }

                studentGroup = _studentGroupRepository.Get(p => p.Kid == kid).FirstOrDefault();

                if (studentGroup != null && string.IsNullOrWhiteSpace(studentGroup.ClassId))
                {
                    studentGroup.ClassId = classId;
                    _unitOfWork.Commit();

                    return studentGroup.Information;
                }

            }
            catch (Exception ex)
            {
                _logService.WriteLog(typeof(StudentGroupService), ex);
            }


            return "";

        }

        /// <summary>
        /// 根据用户的kid,班级ID存储相应的分组信息
        /// </summary>
        /// <param name="kid">人员的唯一标识</param>
        /// <param name="classId">班级ID</param>
        /// <returns>报错代码</returns>
        public int StoreGroupInformation(string kid, string classId, string information)
        {
            try
            {
                var obj = _studentGroupRepository.Get(p => p.Kid == kid && p.ClassId == classId).FirstOrDefault();


                // An existing row gets the new information and has both timestamps reset to now; a
                // new row sets only DateAdded.
                if (obj != null)
                {
                    obj.Information = information;
                    obj.ClassId = classId;
                    obj.DateUpdated = DateTime.Now;
                    obj.DateAdded = DateTime.Now;
                }
                else
                {
                    _studentGroupRepository.Add(new TbStudentGroup { Kid = kid, ClassId = classId, Information = information, DateAdded = DateTime.Now });
                }


                // Commit's result becomes the return value, and the event handler treats 0 as
                // failure.
                var ret = _unitOfWork.Commit();
                _logService.WriteLog(typeof(StudentGroupService), "添加分组信息成功:");
                return ret;
            }
            catch (Exception ex)
            {
                // Only the innermost exception is logged, and returning 0 tells the caller the
                // store failed.
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }

                _logService.WriteLog(typeof(StudentGroupService), ex);
                return 0;
            }
        }

        #endregion
    }
}
