using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// 学校code
    /// </summary>
    public class SchoolCodeInput : IEventData
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="schoolCode"></param>
        public SchoolCodeInput(string schoolCode)
        {
            // Stored exactly as given. A null or empty code reaches subscribers unchanged.
            this.SchoolCode = schoolCode;
        }
        /// <summary>
        /// 学校Code
        /// </summary>
        public string SchoolCode { get; set; }
    }
}
