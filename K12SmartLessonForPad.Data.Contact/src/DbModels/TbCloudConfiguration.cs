/*
 * Maps the TbCloudConfiguration table, holding one Content string per row beside Entity's key and
 * timestamps.
 */
using K12SmartLessonForPad.Data.Contact.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace K12SmartLessonForPad.Data.Contact.DbModels
{
    [Table("TbCloudConfiguration")]
    public class TbCloudConfiguration : Entity
    {
        public string Content { get; set; }
    }
}
