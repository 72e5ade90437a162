/*
 * Entity variant adding a database-generated Sequence column beside the Id key; it implements
 * IEntity directly instead of inheriting Entity.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace K12SmartLessonForPad.Data.Contact.Common
{
    public class ReadonlyEntity : IEntity, IReadonlyEntity
    {
        public ReadonlyEntity() { }

        /// <summary>
        /// Set by the database on insert.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Sequence { get; set; }

        [Key]
        public long Id { get; set; }

        public DateTime DateAdded { get; set; }

        public DateTime DateUpdated { get; set; }
    }
}
