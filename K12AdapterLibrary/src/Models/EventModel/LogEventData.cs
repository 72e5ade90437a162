/*
 * Event-bus payload for one log entry, holding either a level with a message or an exception. The
 * exception constructor always sets the Error level and leaves Msg null.
 */
using K12SmartLessonForPad.EventBus;
using System;

namespace K12AdapterLibrary.Models.EventModel
{
    public class LogEventData : IEventData
    {
        public LogEventData(LogType type, string msg)
        {
            Type = type;
            Msg = msg;
        }

        public LogEventData(Exception error)
        {
            Type = LogType.Error;
            Error = error;
        }

        public LogType Type { get; set; }

        public string Msg { get; set; }

        public Exception Error { get; set; }

            public enum LogType
        {
            Debug,
            Info,
            Error
        }
    }
}
