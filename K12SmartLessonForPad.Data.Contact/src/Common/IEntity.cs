/*
 * Contract for entities exposing a long Id and added/updated timestamps.
 */
using System;

namespace K12SmartLessonForPad.Data.Contact.Common
{
    public interface IEntity
    {
        long Id { get; set; }

        DateTime DateAdded { get; set; }

        DateTime DateUpdated { get; set; }
    }
}
