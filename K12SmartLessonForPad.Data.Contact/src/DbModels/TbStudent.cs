/*
 * Row of tbStudent holding a student's StudentKid and name, the integer ClassId, and the
 * TeacherKid it is linked to.
 */
using K12SmartLessonForPad.Data.Contact.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace K12SmartLessonForPad.Data.Contact.DbModels
{
    [Table("tbStudent")]
    public class TbStudent : Entity
    {
        public string StudentKid { get; set; }

        public string StudentName { get; set; }

        public int ClassId { get; set; }

        public string TeacherKid { get; set; }
    }
}
