/*
 * Wraps an exception as a reply tagged 99, the Error command, with its message and stack trace;
 * WPSHelper.SendError serializes it for the client.
 */
using System;

namespace K12SmartLessonForPad.WPS.Models
{
    public class ErrorModel : TranferModel
    {
        public ErrorModel(Exception ex)
        {
            cmd = 99;
            ErrorMsg = ex.Message;
            Stack = ex.StackTrace;
        }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg { get; set; }

        /// <summary>
        /// 错误堆栈信息
        /// </summary>
        public string Stack { get; set; }
    }
}
