/*
 * Maps the TbWhitelist table, one Content string per row beside Entity's key and timestamps.
 */
using K12SmartLessonForPad.Data.Contact.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace K12SmartLessonForPad.Data.Contact.DbModels
{
    [Table("TbWhitelist")]
    public class TbWhitelist:Entity
    {
        public string Content { get; set; }

    }

}
