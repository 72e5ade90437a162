/*
 * Wraps one SuperSocket Log4Net logger named "Kai12" in a single shared instance, LogInstance.
 * Each call is forwarded only when its level is enabled.
 */
using SuperSocket.SocketBase.Logging;
using System;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// 介绍:日志管理
    /// </summary>
    public class LoggerManager
    {
        private ILog _logger = new Log4NetLogFactory().GetLog("Kai12");
        /// <summary>
        /// The only instance, since the constructor is private.
        /// </summary>
        public static readonly LoggerManager LogInstance = new LoggerManager();

        private LoggerManager()
        {
        }

        public void Debug(object message)
        {
            // Every method checks for a logger and its level flag first, so a disabled level costs
            // only this check and the Format variants never format.
            if (_logger != null && _logger.IsDebugEnabled)
            {
                _logger.Debug(message);
            }
        }

        public void DebugFormat(string format, params object[] args)
        {
            if (_logger != null && _logger.IsDebugEnabled)
            {
                _logger.DebugFormat(format, args);
            }
        }

        public void Info(object message)
        {
            if (_logger != null && _logger.IsInfoEnabled)
            {
                _logger.Info(message);
            }
        }

        public void InfoFormat(string format, params object[] args)
        {
            if (_logger != null && _logger.IsInfoEnabled)
            {
                _logger.InfoFormat(format, args);
            }
        }

        public void Error(object message)
        {
            if (_logger != null && _logger.IsErrorEnabled)
            {
                _logger.Error(message);
            }
        }
        /// <summary>
        /// Passes the exception to the logger together with the message, so its details are
        /// recorded with the entry.
        /// </summary>
        public void Error(object message, Exception exception)
        {
            if (_logger != null && _logger.IsErrorEnabled)
            {
                _logger.Error(message, exception);
            }
        }

        public void ErrorFormat(string format, params object[] args)
        {
            if (_logger != null && _logger.IsErrorEnabled)
            {
                _logger.ErrorFormat(format, args);
            }
        }
    }
}
