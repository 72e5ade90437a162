/*
 * Row of tbCourseWareResource describing a courseware entry by full name and title, tied to a
 * TeacherId, with IsDir marking directories.
 */
using System.ComponentModel.DataAnnotations.Schema;
using K12SmartLessonForPad.Data.Contact.Common;

namespace K12SmartLessonForPad.Data.Contact.DbModels
{
    [Table("tbCourseWareResource")]
    public class TbCourseWareResource : Entity
    {
        public string FullName { get; set; }

        public string Title { get; set; }

        public string TeacherId { get; set; }

        public bool IsDir { get; set; }
    }
}
