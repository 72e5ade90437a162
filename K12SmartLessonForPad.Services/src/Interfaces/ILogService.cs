/*
 * Declares logging of either an exception or a message, tagged with its source type.
 */
using System;

namespace K12SmartLessonForPad.Services.Interfaces
{
    public interface ILogService
    {
        void WriteLog(Type t, Exception ex);

        void WriteLog(Type t, string msg);
    }
}
