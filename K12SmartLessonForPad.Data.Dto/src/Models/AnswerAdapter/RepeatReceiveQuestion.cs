namespace K12SmartLessonForPad.Data.Dto.Models.AnswerAdapter
{
    /// <summary>
    /// Data of "61" cmd 1 (send the last question to the clickers again); only its presence counts.
    /// </summary>
    public class RepeatReceiveQuestion
    {
    }
}
