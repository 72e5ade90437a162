/*
 * Holds one process-wide question title string in a static property.
 */
namespace K12SmartLessonForPad.Data.Dto.DataCache.AnswerAdapter
{
    public class CacheQuestion
    {
        public static string PadQuestionTitle { get; set; }

    }
}
