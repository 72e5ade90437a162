/*
 * Event data for UDP socket events, carrying a text message, a socket state or both. IsHandled
 * starts false in every constructor so that handlers can mark the event as dealt with.
 */
using System;

namespace K12SmartLessonForPad.Forms.Instantaneous.Exhibition
{
    public class AsyncSocketUDPEventArgs : EventArgs
    {
        public string _msg;

        public AsyncSocketUDPState _state;

        public bool IsHandled { get; set; }

        public AsyncSocketUDPEventArgs(string msg)
        {
            _msg = msg;
            IsHandled = false;
        }

        public AsyncSocketUDPEventArgs(AsyncSocketUDPState state)
        {
            _state = state;
            IsHandled = false;
        }

        public AsyncSocketUDPEventArgs(string msg, AsyncSocketUDPState state)
        {
            _msg = msg;
            _state = state;
            IsHandled = false;
        }
    }
}
