using K12SmartLessonForPad.Forms.Manager;

namespace K12SmartLessonForPad.Web
{
    /// <summary>
    /// cmd of the cloud classroom activation messages ("80") to the teacher, the numbers of
    /// CloudManager's activation status (15) and activation info (16).
    /// </summary>
    public enum PadToTeacherSocketCommand
    {
        CloudCheckStatus = CloudManager.CloudRoomActivateStatus,
        CloudAttendanceRecord = CloudManager.CloudRoomActivateInfo
    }
}
