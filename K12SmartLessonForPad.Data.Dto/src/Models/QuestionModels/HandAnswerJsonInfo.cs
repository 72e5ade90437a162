namespace K12SmartLessonForPad.Data.Dto.Models.QuestionModels
{
    /// <summary>
    /// The answer to one question of a StudentHandJsonInfo; right is 1 when correct.
    /// </summary>
    public class HandAnswerJsonInfo
    {
        public string uuid { get; set; }

        public string option { get; set; }

        public int right { get; set; }
    }
}
