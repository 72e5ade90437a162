/*
 * One answer report: a command code, a name, two number strings, an array of Answer entries and a
 * kid string.
 */
namespace K12AdapterLibrary.Models
{
    public class ReceiveAnswer
    {
        public int cmd { get; set; }

        public string name { get; set; }

        public string sNumber { get; set; }

        public string oNumber { get; set; }

        public Answer[] answers { get; set; }

        public string kid { get; set; }
    }
}
