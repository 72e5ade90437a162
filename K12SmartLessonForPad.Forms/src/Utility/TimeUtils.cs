/*
 * Converts between DateTime and counts measured from the 1970 epoch taken as local time: one
 * method returns milliseconds, one reads ticks, and one reads Unix seconds from text.
 */
using System;

namespace K12SmartLessonForPad.Forms.Utility
{
    public class TimeUtils
    {
        /// <summary>
        /// 转换为时间戳
        /// </summary>
        public static long ConvertDataTimeToLong(DateTime dt)
        {
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            TimeSpan toNow = dt.Subtract(dtStart);
            long timeStap = toNow.Ticks;
            // Dropping the last four decimal digits divides the tick count by 10,000 to give
            // milliseconds: one second is 10,000,000 ticks, which becomes 1000. A span under
            // 10,000 ticks leaves an empty string, and long.Parse throws.
            timeStap = long.Parse(timeStap.ToString().Substring(0, timeStap.ToString().Length - 4));
            return timeStap;
        }

 

        /// <summary>  
        /// long时间转换成Datetime时间  
        /// </summary>  
        /// <param name="d"> long型时间</param>  
        /// <returns></returns>  
        public static DateTime ConvertLongToDateTime(long d)
        {
            DateTime time = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            long lTime = d;
            // d is read as ticks, in 100-nanosecond units, not as milliseconds.
            TimeSpan toNow = new TimeSpan(lTime);
            return time.Add(toNow);
        }


        /// <summary>
        /// 将时间戳转换为DateTime格式（ToUnix）
        /// </summary>
        /// <param name="UnixTime"></param>
        /// <returns></returns>
        public static DateTime ConvertUnixToDataTime(string UnixTime)
        {
            // A value of 13 or more characters, such as a millisecond timestamp, is cut to its
            // first 10 characters, which are read as whole seconds.
            if (UnixTime.Length >= 13)
            {
                UnixTime = UnixTime.Substring(0, 10);
            }
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            DateTime targetDt = dtStart.AddSeconds(Double.Parse(UnixTime));
            return targetDt;
        }

    }
}
