/*
 * Row of tbTeacher linking a teacher's name and Kid to one class, stored both as ClassName and
 * integer ClassId.
 */
using System.ComponentModel.DataAnnotations.Schema;
using K12SmartLessonForPad.Data.Contact.Common;

namespace K12SmartLessonForPad.Data.Contact.DbModels
{
    [Table("tbTeacher")]
    public class TbTeacher : Entity
    {
        public string TeacherName { get; set; }

        public string Kid { get; set; }

        public string ClassName { get; set; }

        public int ClassId { get; set; }
    }
}
