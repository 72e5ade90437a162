/*
 * Holds the current question in one static field, null until assigned.
 */
using K12AdapterLibrary.AnswerAdapter;
using K12AdapterLibrary.Models;

namespace K12AdapterLibrary.DataCache
{
    public class QuestionCache
    {
        public static QuestionInfo CurrentQuestion = null;
    }
}
