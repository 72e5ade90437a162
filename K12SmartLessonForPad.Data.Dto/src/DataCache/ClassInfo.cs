namespace K12SmartLessonForPad.Data.Dto.DataCache
{
    using K12SmartLessonForPad.Data.Dto.Models;

    /// <summary>
    /// Class roster the teacher sends in "03"; IsInitial marks the first part of a roster sent in
    /// several parts.
    /// </summary>
    public class ClassInfo
    {
        public bool IsInitial { get; set; }
        public StudentInfo[] Students { get; set; }
    }
}
