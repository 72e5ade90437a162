namespace K12SmartLessonForPad.Data.Dto.Models.StudentList
{
    using K12SmartLessonForPad.EventBus;

    /// <summary>
    /// A student of another cloud classroom (roomKey) signed in or out.
    /// </summary>
    public class OtherClassroomStudentLogin : IEventData
    {
        public OtherClassroomStudentLogin(string roomKey, string kid, bool isLogin)
        {
            this.roomKey = roomKey;
            this.kid = kid;
            this.isLogin = isLogin;
        }

        public string roomKey { get; set; }
        public string kid { get; set; }
        public bool isLogin { get; set; }
    }
}
