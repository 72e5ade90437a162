/*
 * Holds the confirmation text, matching SocketManager's heartbeat string.
 */
using K12SmartLessonForPad;

namespace K12SmartLessonForPad.Pipe
{
    public class Constants
    {
       public const string ConfirmMessage= "[OK]";
    }
}
