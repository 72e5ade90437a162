/*
 * Base of every message model; cmd tells the receiver which command it carries.
 */
namespace K12SmartLessonForPad.WPS.Models
{
    public class TranferModel
    {
        public int cmd { get; set; }
    }
}
