/*
 * Declares a service that handles cloud room attendance-record and attendance-query events and can
 * add or update a room record.
 */
using K12SmartLessonForPad.Data.Contact.DbModels;
using K12SmartLessonForPad.Data.Dto.Models.CloudClassroom;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Services.Interfaces
{
    public interface ICloudAttendRoomService:IEventHandler<CloudRoomAttendRecord>, IEventHandler<GetCloudAttend>
    {
        bool AddOrUpdate(TbCloudAttendRoom room);
    }
}
