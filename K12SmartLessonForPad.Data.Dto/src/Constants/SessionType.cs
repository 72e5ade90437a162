/*
 * Single-letter codes that mark a session as a teacher's or a student's.
 */
namespace K12SmartLessonForPad.Data.Dto.Constants
{
    public class SessionType
    {
        public const string TeacherType = "T";

        public const string StudentType = "S";
    }
}
