using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// Why a connection is closed; sent to the pads as command "70" and read back from the class-over
    /// command.
    /// </summary>
    public class DisconnectionReasonModel : IEventData
    {
        public DisconnectionReasonModel()
        {
        }

        public DisconnectionReasonModel(int type, string kid, string userType)
        {
            Type = type;
            Kid = kid;
            UserType = userType;
        }

        /// <summary>
        /// The reason (ConnectCloseReasonType).
        /// </summary>
        public int Type { get; set; }
        public string Kid { get; set; }
        public string UserType { get; set; }
        public string Msg { get; set; }
    }
}
