namespace K12SmartLessonForPad.Data.Dto.Models.CoursewareModels
{
    /// <summary>
    /// cmd of cloud classroom messages ("80") to the teacher, next to CloudManager's numbers
    /// (7 adapter question, 9 student login).
    /// </summary>
    public enum TeacherEventType
    {
        /// <summary>
        /// A question handed out in the main classroom, passed on to a sub classroom's teacher.
        /// </summary>
        SendQuestion = 8
    }
}
