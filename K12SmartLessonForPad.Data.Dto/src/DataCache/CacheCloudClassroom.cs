namespace K12SmartLessonForPad.Data.Dto.DataCache
{
    /// <summary>
    /// State of this classroom in the cloud classroom: the room it was activated as, the room of
    /// the current lesson, and whether it leads the lesson.
    /// </summary>
    public class CacheCloudClassroom
    {
        /// <summary>
        /// Id and name of this classroom on the cloud platform, set on activation.
        /// </summary>
        public static int RoomId { get; set; }
        public static string RoomName { get; set; }

        /// <summary>
        /// Room id of the cloud lesson this classroom is connected to.
        /// </summary>
        public static string CurrentRoomId { get; set; }

        public static bool IsConnectCloud { get; set; }
        public static bool IsAttendClass { get; set; }
        public static bool IsMainClassroom { get; set; }

        /// <summary>
        /// Key of the local class among the cloud rooms: region id, school code and class id
        /// joined with no separator, as the platform builds it.
        /// </summary>
        public static string CloudClassroomClassKey
        {
            get { return CacheDataFactory.RegionId + CacheDataFactory.SchoolCode + CacheDataFactory.ClassId; }
        }
    }
}
