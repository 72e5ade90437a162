using System.Collections.Generic;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// Asks for or publishes the app versions, one entry per client type.
    /// </summary>
    public class StudentPadVersionInfo : IEventData
    {
        public StudentPadVersionInfo()
        {
            DicVersion = new Dictionary<ClientTypes, PadVersionDetailInfo>();
        }

        /// <summary>
        /// A query for every client type.
        /// </summary>
        public static StudentPadVersionInfo GetEmpty()
        {
            return new StudentPadVersionInfo { ControlType = ControlTypes.Query };
        }

        public int ClientType { get; set; }
        public ControlTypes ControlType { get; set; }
        public Dictionary<ClientTypes, PadVersionDetailInfo> DicVersion { get; set; }
        public bool IsShowUpdate { get; set; }
        public ResultType Result { get; set; }
    }
}
