namespace K12SmartLessonForPad.Data.Dto.Models.AnswerAdapter
{
    /// <summary>
    /// Clicker base station state sent to the teacher in "60".
    /// </summary>
    public class BaseStatusModel
    {
        public bool BaseStatus { get; set; }
        public int LastUsageType { get; set; }
    }
}
