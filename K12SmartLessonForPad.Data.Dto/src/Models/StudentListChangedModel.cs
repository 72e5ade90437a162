using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// A student came online or went offline; also sent to the teacher pad (command "03", cmd 2).
    /// </summary>
    public class StudentListChangedModel : IEventData
    {
        public StudentListChangedModel(string kid, bool isLogin)
        {
            Kid = kid;
            IsLogin = isLogin;
        }

        public string Kid { get; set; }
        public bool IsLogin { get; set; }
    }
}
