namespace K12SmartLessonForPad.Data.Dto.Models.CloudClassroom
{
    using System;
    using K12SmartLessonForPad.EventBus;

    /// <summary>
    /// A cloud lesson this computer took part in; published to be stored, read back in
    /// GetCloudAttend. isSelf marks the lessons this classroom led.
    /// </summary>
    public class CloudRoomAttendRecord : IEventData
    {
        public string classRoomID { get; set; }
        public string classRoomName { get; set; }
        public string schoolName { get; set; }
        public bool isSelf { get; set; }
        public DateTime attendDate { get; set; }
    }
}
