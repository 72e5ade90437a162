using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// Body of the login command "01" as the pads send it.
    /// </summary>
    public class LoginInfo : IEventData
    {
        /// <summary>
        /// "T" teacher, "S" student, or another LoginType.
        /// </summary>
        public string Type { get; set; }
        public string Kid { get; set; }
        public string Name { get; set; }
        public int ClassId { get; set; }
        public string ClassName { get; set; }
        public string SchoolCode { get; set; }
        public string SchoolName { get; set; }
        public string RegionId { get; set; }
        public string Subject { get; set; }
        public long Timestamp { get; set; }
        public bool isActivation { get; set; }

        /// <summary>
        /// Set by the login service.
        /// </summary>
        public ResultType Result { get; set; }
    }
}
