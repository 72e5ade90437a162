/*
 * One question to send, identified by a group number bnum and an item number snum. number is a
 * read-only alias for snum, and nType holds the type the sender settles on.
 */
namespace K12AdapterLibrary.Models
{
    public class Question
    {
        public int type { get; set; }
        public int bnum { get; set; }
        public int snum { get; set; }
        public int number
        {
            get
            {
                return snum;
            }
        }

        public int nType { get; set; }

        public string uuid { get; set; }

        public string answer { get; set; }
    }
}
