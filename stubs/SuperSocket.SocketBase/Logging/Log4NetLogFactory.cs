// Stand-in for SuperSocket 1.6 (SuperSocket.SocketBase), which is not served: hands out log4net
// loggers, configured once from the log4net section of the program's config file when it has one.
using System;
using System.Configuration;

namespace SuperSocket.SocketBase.Logging
{
    public class Log4NetLogFactory
    {
        private static readonly object ConfigureLock = new object();
        private static bool _configured;

        public Log4NetLogFactory()
        {
            lock (ConfigureLock)
            {
                if (_configured)
                    return;
                _configured = true;
                if (ConfigurationManager.GetSection("log4net") != null)
                    log4net.Config.XmlConfigurator.Configure();
            }
        }

        public ILog GetLog(string name)
        {
            return new Log4NetLog(log4net.LogManager.GetLogger(name));
        }

        private class Log4NetLog : ILog
        {
            private readonly log4net.ILog _log;

            public Log4NetLog(log4net.ILog log)
            {
                _log = log;
            }

            public bool IsDebugEnabled => _log.IsDebugEnabled;
            public bool IsInfoEnabled => _log.IsInfoEnabled;
            public bool IsErrorEnabled => _log.IsErrorEnabled;
            public void Debug(object message) => _log.Debug(message);
            public void DebugFormat(string format, params object[] args) => _log.DebugFormat(format, args);
            public void Info(object message) => _log.Info(message);
            public void InfoFormat(string format, params object[] args) => _log.InfoFormat(format, args);
            public void Error(object message) => _log.Error(message);
            public void Error(object message, Exception exception) => _log.Error(message, exception);
            public void ErrorFormat(string format, params object[] args) => _log.ErrorFormat(format, args);
        }
    }
}
