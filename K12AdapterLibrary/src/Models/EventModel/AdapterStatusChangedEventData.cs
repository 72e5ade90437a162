/*
 * Event-bus payload pairing a receiver session with a connect flag; the constructor sets both, and
 * each stays publicly settable, so any handler receiving it can change them.
 */
using K12AdapterLibrary.AnswerAdapter;
using K12SmartLessonForPad.EventBus;

namespace K12AdapterLibrary.Models.EventModel
{
    /// <summary>
    /// Published when a receiver session connects or disconnects.
    /// </summary>
    public class AdapterStatusChangedEventData : IEventData
    {
        public AdapterStatusChangedEventData(K12AnwerAdapterSession session, bool isConnect)
        {
            Session = session;
            IsConnect = isConnect;
        }

        public K12AnwerAdapterSession Session { get; set; }

        public bool IsConnect { get; set; }
    }
}
