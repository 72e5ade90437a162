using System;
using System.Linq;
using System.Reflection;

namespace K12SmartLessonForPad.WPS
{
    /// <summary>
    /// Thin wrapper over one log4net logger; every method checks the level first so a message is
    /// only formatted when it would be written.
    /// </summary>
    public class Logger
    {
        // port from <see>http://logging.apache.org/log4net/release/manual/introduction.html</see>
        // used same name log instance used inside of class/namespace which instance is declared.
        // Loggers may be named arbitrarily.
        public static log4net.ILog _logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// Single shared instance; the constructor is private, so callers always go through
        /// LogInstance.
        /// </summary>
        public static readonly Logger LogInstance = new Logger();

        private Logger(){}

        /// <summary>Debug：出力メソッド
        /// </summary>
        public void Debug(object message)
        {
            // The null check keeps logging harmless if the logger field is cleared, since it is
            // public and writable.
            if (_logger != null && _logger.IsDebugEnabled) { _logger.Debug(message); }
        }
        public void DebugFormat(string format, params object[] args)
        {
            if (_logger != null && _logger.IsDebugEnabled) { _logger.DebugFormat(format, args); }
        }

        /// <summary>Info：出力
        /// </summary>
        public void Info(object message)
        {
            if (_logger != null && _logger.IsInfoEnabled) { _logger.Info(message); }
        }
        public void InfoFormat(string format, params object[] args)
        {
            if (_logger != null && _logger.IsInfoEnabled) { _logger.InfoFormat(format, args); }
        }

        /// <summary>Error：出力
        /// </summary>
        public void Error(object message)
        {
            // Error output is gated on the Error level.
            if (_logger != null && _logger.IsErrorEnabled) { _logger.Error(message); }
        }
        public void Error(object message, Exception exception)
        {
            // Same Error-level gate as the overload above; the exception is passed through so
            // log4net records its stack trace.
            if (_logger != null && _logger.IsErrorEnabled) { _logger.Error(message, exception); }
        }
        public void ErrorFormat(string format, params object[] args)
        {
            if (_logger != null && _logger.IsErrorEnabled) { _logger.ErrorFormat(format, args); }
        }
    }
}
