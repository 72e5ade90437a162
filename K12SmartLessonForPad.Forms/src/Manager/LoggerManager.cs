/*
 * Routes the program's logging through one shared logger obtained from SuperSocket's log4net
 * factory under the name "Kai12". Callers go through the static LogInstance, and each method
 * forwards to that logger only when the logger exists and its level is enabled.
 */
using SuperSocket.SocketBase.Logging;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// 统一日志管理类
    /// </summary>
    public class LoggerManager
    {
        /// <summary>
        /// Created once, while LogInstance is being constructed, so every caller writes to the same
        /// logger.
        /// </summary>
        private ILog _logger = new Log4NetLogFactory().GetLog("Kai12");
        public static readonly LoggerManager LogInstance = new LoggerManager();

        /// <summary>
        /// The private constructor keeps LogInstance as the only instance.
        /// </summary>
        private LoggerManager() { }

        public void Debug(object message)
        {
            if (_logger != null && _logger.IsDebugEnabled)
            {
                _logger.Debug(message);
            }
        }


        /// <summary>
        /// Format and arguments are passed on unchanged, so the string is built only when Debug is
        /// enabled.
        /// </summary>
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
        /// Passes the exception separately from the message, so the logger records both.
        /// </summary>
        public void Error(object message, System.Exception exception)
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
