/*
 * Converts between a DateTime and a count of milliseconds since the Unix epoch, with the epoch
 * converted to local time.
 */
using System;

namespace K12SmartLessonForPad.Services.Utils
{
    /// <summary>
    ///     日期时间转化函数
    /// </summary>
    public class TimeUtils
    {
        /// <summary>
        /// 将c# DateTime时间格式转换为Unix时间戳格式
        /// </summary>
        /// <param name="dt">时间</param>
        /// <returns>long</returns>
        public static long ConvertDataTimeToLong(DateTime dt)
        {
            DateTime start = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            TimeSpan toNow = dt.Subtract(start);

            long reslut = toNow.Ticks;
            // Dropping the last four digits of the tick count divides it by 10,000, giving whole
            // milliseconds: 1.5 s is 15,000,000 ticks and comes back as 1500. A span under one
            // millisecond has four digits or fewer, which makes Substring or Parse throw.
            reslut = long.Parse(reslut.ToString().Substring(0, reslut.ToString().Length - 4));
            return reslut;
        }

        /// <summary>
        /// 时间戳转为C#格式时间
        /// </summary>
        /// <param name="d">Unix时间戳格式</param>
        /// <returns>C#格式时间</returns>
        public static DateTime ConvertLongToDateTime(long d)
        {
            var start = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // Appending four zeros multiplies by 10,000 to turn milliseconds back into ticks, so
            // 1500 becomes 15,000,000.
            long lTime = long.Parse(d.ToString() + "0000");
            var toNow = new TimeSpan(lTime);
            return start.Add(toNow);
        }
    }
}
