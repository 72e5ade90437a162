/*
 * Declares a service that stores and reads group information text keyed by a kid and a class id,
 * and handles group events.
 */
using K12SmartLessonForPad.Data.Contact.DbModels;
using K12SmartLessonForPad.Data.Dto.Models.ConnectModels;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Services.Interfaces
{
    public interface IStudentGroupService:IEventHandler<StudentGroupInfo>
    {
        int StoreGroupInformation(string kid, string classId, string information);

        string GetGroupInformation(string kid, string classId);
    }
}
