namespace K12SmartLessonForPad.Data.Dto.Models.WritePadModels
{
    /// <summary>
    /// One question for the writing pads. type "0" to "2" are answered on the pad ("1" choice),
    /// "3" and "4" are written answers; answer holds the right option letters.
    /// </summary>
    public class QuestionModel
    {
        public string uuid { get; set; }
        public string sNumber { get; set; }
        public string type { get; set; }
        public string answer { get; set; }
        public bool IsMultiChoice { get; set; }
    }
}
