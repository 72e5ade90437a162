/*
 * Two event-bus payloads: BindAdapterModel pairs a Kid with an SN, while
 * SessionStatusChangedModel, filled by its constructor, reports a kid's connection state together
 * with a type string.
 */
using K12SmartLessonForPad.EventBus;
using System;

namespace K12SmartLessonForPad.Forms.AnswerAdapter.Models
{
    public class BindAdapterModel : IEventData
    {
        public string Kid { get; set; }

        public string SN { get; set; }
    }

    public class SessionStatusChangedModel : IEventData
    {
        public SessionStatusChangedModel(string kid, bool isConnected, string type)
        {
            this.Kid = kid;
            this.IsConnection = isConnected;
            Type = type;
        }
        public string Kid { get; set; }
        public bool IsConnection { get; set; }
        public string Type { get; set; }
    }
}
