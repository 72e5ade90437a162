using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models.ConnectModels
{
    /// <summary>
    /// A student-group command (command "11"): Cmd 1 stores the groups, 2 reads them, 3 and 4 are
    /// relayed, 5 and 6 open and close the group window, 7 says there are no groups. Information is
    /// the group JSON as the pad sends it.
    /// </summary>
    public class StudentGroupInfo : BaseInfo, IEventData
    {
        public int Cmd { get; set; }

        public string Kid { get; set; }

        public string ClassId { get; set; }

        /// <summary>
        /// "T" or "S", the side that sent it.
        /// </summary>
        public string Type { get; set; }

        public string Information { get; set; }

        /// <summary>
        /// Set once the reply has been sent, so later callbacks send nothing.
        /// </summary>
        public bool isHandle { get; set; }
    }
}
