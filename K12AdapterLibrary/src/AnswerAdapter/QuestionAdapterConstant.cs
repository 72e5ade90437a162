/*
 * Holds one process-wide SendQuestion that any code can read or replace.
 */
using K12AdapterLibrary.Models;

namespace K12AdapterLibrary.AnswerAdapter
{
    public class QuestionAdapterConstant
    {
        public static SendQuestion Question { get; set; }
    }
}
