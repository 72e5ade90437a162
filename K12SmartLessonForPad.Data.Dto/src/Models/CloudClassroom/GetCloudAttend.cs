namespace K12SmartLessonForPad.Data.Dto.Models.CloudClassroom
{
    using System.Collections.Generic;
    using K12SmartLessonForPad.EventBus;

    /// <summary>
    /// Asks the store for the recorded cloud lessons; the handler fills List.
    /// </summary>
    public class GetCloudAttend : IEventData
    {
        public List<CloudRoomAttendRecord> List { get; set; }
    }
}
