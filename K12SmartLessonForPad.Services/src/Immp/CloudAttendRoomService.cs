/*
 * Keeps a table of cloud classroom visits, with one row for the user's own space and one per other
 * classroom, and serves that table over the event bus. A CloudRoomAttendRecord event is copied
 * into a TbCloudAttendRoom and passed to AddOrUpdate, which inserts or updates the row and then
 * commits through the unit of work. A GetCloudAttend event reads every row without tracking and
 * maps each one back to a record. The repository and the unit of work are both created in the
 * constructor, and AddOrUpdate commits the repository's changes through that unit of work.
 */
using K12SmartLessonForPad.Data.Contact.DbModels;
using K12SmartLessonForPad.Data.Dto.Models.CloudClassroom;
using K12SmartLessonForPad.Data.Platform;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace K12SmartLessonForPad.Services.Immp
{
    public class CloudAttendRoomService : ICloudAttendRoomService,
         IEventHandler<CloudRoomAttendRecord>,
         IEventHandler<GetCloudAttend>
    {
        private static object _lock = new object();

        /// <summary>
        /// 在线学习个人空间访问记录
        /// </summary>
        private readonly Repository<TbCloudAttendRoom> _cloudAttendRepository;

        private IUnitOfWork _unitOfWork;
        private ILogService _logService;

        public CloudAttendRoomService()
        {
            _unitOfWork = new UnitOfWork();
            _logService = new LogService();

            _cloudAttendRepository = _unitOfWork.Repository<TbCloudAttendRoom>(); 
        }

        /// <summary>
        /// 添加或更新在线学习个人空间访问记录
        /// </summary>
        /// <param name="model"></param>
        public bool AddOrUpdate(TbCloudAttendRoom model)
        {
            try
            {
                TbCloudAttendRoom obj = null;

                // A self visit matches the one row flagged IsSelf whatever its classroom, so that
                // row is reused and moved to the latest classroom. Other visits match on
                // ClassRoomID, which can also hit the self row if it holds that ID.
                if (model.IsSelf)
                {
                    obj = _cloudAttendRepository.SingleOrDefault(p => p.IsSelf == true);
                }
                else
                {

                    obj = _cloudAttendRepository.SingleOrDefault(p => p.ClassRoomID == model.ClassRoomID);
                }
                if (obj == null)
                {
                    model.DateAdded = DateTime.Now;
                    model.DateUpdated = DateTime.Now;
                    _cloudAttendRepository.Add(model);
                }
                else
                {
                    // On a match only the timestamp, school and classroom fields are copied;
                    // IsSelf and DateAdded keep their stored values.
                    obj.DateUpdated = DateTime.Now;
                    obj.SchoolName = model.SchoolName;
                    obj.ClassRoomID = model.ClassRoomID;
                    obj.ClassRoomName = model.ClassRoomName;
                    _cloudAttendRepository.Update(obj);

                }

                _unitOfWork.Commit();
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including one in Commit, is logged and reported as false rather
                // than thrown.
                _logService.WriteLog(typeof(StudentShareService), ex);
                return false;
            }
        }



        public CloudRoomAttendRecord EventHandle(CloudRoomAttendRecord evt)
        {
            var tmp = new TbCloudAttendRoom();
            tmp.IsSelf = evt.isSelf;
            tmp.SchoolName = evt.schoolName;
            tmp.ClassRoomID = evt.classRoomID;
            tmp.ClassRoomName = evt.classRoomName;

            // The bool from AddOrUpdate is dropped, so the event goes back unchanged whether or
            // not the save worked.
            this.AddOrUpdate(tmp);
            return evt;
        }

        public GetCloudAttend EventHandle(GetCloudAttend evt)
        {
            var list = _cloudAttendRepository.GetAllAsNoTracking().ToList();
            // The list on the event is replaced rather than appended to.
            evt.List = new List<CloudRoomAttendRecord>();
            list.ForEach(p =>
            {
                var item = new CloudRoomAttendRecord();
                // attendDate carries the row's last update time, not the time the row was first
                // added.
                item.attendDate = p.DateUpdated;
                item.classRoomID = p.ClassRoomID;
                item.classRoomName = p.ClassRoomName;
                item.schoolName = p.SchoolName;
                item.isSelf = p.IsSelf;
                evt.List.Add(item);
            }
            );

            return evt;
        }
    }
}
