/*
 * Base entity that gives each derived table a long primary key Id plus DateAdded and DateUpdated
 * columns.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace K12SmartLessonForPad.Data.Contact.Common
{
    public class Entity : IEntity, IAuditableEntity, IReadonlyEntity
    {
        public Entity() { }

        public DateTime DateAdded { get; set; }

        public DateTime DateUpdated { get; set; }

        [Key]
        public long Id { get; set; }
    }
}
