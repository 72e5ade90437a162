namespace K12SmartLessonForPad.Data.Dto.Models.CloudClassroom
{
    /// <summary>
    /// Another classroom connected to the cloud lesson, found by its key.
    /// </summary>
    public class RoomInfo
    {
        public RoomInfo(string key, string className, string schoolName, string subjectName, string roomName)
        {
            this.key = key;
            this.className = className;
            this.schoolName = schoolName;
            this.subjectName = subjectName;
            this.roomName = roomName;
        }

        public string key { get; set; }
        public string className { get; set; }
        public string schoolName { get; set; }
        public string subjectName { get; set; }
        public string roomName { get; set; }
    }
}
