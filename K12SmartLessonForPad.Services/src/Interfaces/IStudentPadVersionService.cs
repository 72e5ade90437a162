/*
 * Declares pad version query and update, along with handling version events;
 * StudentPadVersionConfigService implements it with an XML file.
 */
using K12SmartLessonForPad.Data.Contact.DbModels;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.ConnectModels;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Services.Interfaces
{
    public interface IStudentPadVersionService:IEventHandler<StudentPadVersionInfo>
    {
        /// <summary>
        /// Creates or replaces the record for one client type; true means the update path completed
        /// without an exception.
        /// </summary>
        bool UpdateVersion(string version, string apkName, int clientType,string courseId,string courseName,int mandatory,string description);

        StudentPadVersionInfo GetVersion(StudentPadVersionInfo requestModel);
    }
}
