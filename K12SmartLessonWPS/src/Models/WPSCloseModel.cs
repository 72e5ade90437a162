/*
 * Close message with no fields beyond cmd, which stays 0 unless set.
 */
namespace K12SmartLessonForPad.WPS.Models
{
    public class WPSCloseModel : TranferModel
    {
        public WPSCloseModel()
        {

        }
    }
}
