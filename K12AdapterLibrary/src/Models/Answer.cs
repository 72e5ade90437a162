/*
 * Data holder for one answer entry: its text, type, number and uuid.
 */
namespace K12AdapterLibrary.Models
{
    public class Answer
    {
        public string answer{ get; set; }
        public int type { get; set; }
        public string number { get; set; }
        public string uuid { get; set; }
    }
}
