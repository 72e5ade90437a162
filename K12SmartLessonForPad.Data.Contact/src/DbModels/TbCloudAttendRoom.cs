/*
 * Row of the tbCloudAttendRoom table: a classroom's ID, name and school, with an IsSelf flag; Id
 * and timestamps come from Entity.
 */
using K12SmartLessonForPad.Data.Contact.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace K12SmartLessonForPad.Data.Contact.DbModels
{
    [Table("tbCloudAttendRoom")]
    public class TbCloudAttendRoom : Entity
    {
        public string ClassRoomID { get; set; }
        public string ClassRoomName { get; set; }
        public string SchoolName { get; set; }
        public bool IsSelf { get; set; }
    }
}
