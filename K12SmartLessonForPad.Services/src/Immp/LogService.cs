/*
 * Writes errors and informational messages through log4net, using a logger named after the type
 * the caller passes in.
 */
using K12SmartLessonForPad.Services.Interfaces;
using log4net;
using System;

namespace K12SmartLessonForPad.Services.Immp
{
    public class LogService : ILogService
    {

        #region 写日志文件

        /// <summary>
        /// 写入错误日志
        /// </summary>
        /// <param name="t"></param>
        /// <param name="ex"></param>
        public void WriteLog(Type t, Exception ex)
        {
            var log = LogManager.GetLogger(t);
 
            // The message text is always the literal Error; the detail comes from the exception
            // passed with it.
            log.Error("Error", ex);
        }

        /// <summary>
        /// 写入普通日志
        /// </summary>
        /// <param name="t"></param>
        /// <param name="msg"></param>
        public void WriteLog(Type t, string msg)
        {
            var log = LogManager.GetLogger(t);

            log.Info(msg);
        }
        #endregion

    }
}
