/*
 * Row of tbStudentGroup with Kid, a ClassId kept as a string unlike the int ClassId elsewhere, and
 * Information text.
 */
using K12SmartLessonForPad.Data.Contact.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace K12SmartLessonForPad.Data.Contact.DbModels
{
    [Table("tbStudentGroup")]
    public class TbStudentGroup : Entity
    {
        public string Kid { get; set; }
        public string ClassId { get; set; }
        public string Information { get; set; }
    }
}
