/*
 * Row of tbStudentShare recording one shared file by FullName with its Kid, TeacherId and integer
 * ClassId; rows are grouped into batches by BatchShareTimestamp.
 */
using K12SmartLessonForPad.Data.Contact.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace K12SmartLessonForPad.Data.Contact.DbModels
{
    [Table("tbStudentShare")]
    public class TbStudentShare : Entity
    {
        public string FullName { get; set; }
        public string Kid { get; set; }
        public string TeacherId { get; set; }
        public int ClassId { get; set; }

        /// <summary>
        /// 批量分享时生成，共享时间戳相同的文件为同一批分享文件
        /// </summary>
        public long BatchShareTimestamp { get; set; }
    }
}
