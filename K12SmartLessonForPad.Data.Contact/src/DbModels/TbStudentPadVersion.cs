/*
 * Row of tbStudentPadVersion describing a pad client release: version, client type, APK name,
 * course id and name, mandatory value and description.
 */
using K12SmartLessonForPad.Data.Contact.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace K12SmartLessonForPad.Data.Contact.DbModels
{
    [Table("tbStudentPadVersion")]
    public class TbStudentPadVersion : Entity
    {
        public string PadVersion { get; set; }

        public int ClientType { get; set; }

        public string ApkName { get; set; }

        /// <summary>
        /// Snake-case names map unchanged to column names.
        /// </summary>
        public string course_id { get; set; }

        public string course_name { get; set; }

        public int mandatory { get; set; }

        public string description { get; set; }
    }
}
