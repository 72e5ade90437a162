/*
 * Process-wide static state for answer devices: the cached student list, serial numbers to check,
 * usage mode and local-list flag. UpdateStudentList merges a batch into that list by Kid and then
 * passes the batch to the session factory.
 */
using K12AdapterLibrary.AnswerAdapter;
using K12AdapterLibrary.Models;
using K12SmartLessonForPad.Data.Dto.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace K12AdapterLibrary.DataCache
{
    public class CacheDataFactory
    {
        public static List<StudentInfo> StudentList = new List<StudentInfo>();
        public static List<string> NeedCheckSNumber = new List<string>();
        public enum UsageMode
        {
            /// <summary>
            /// 网络模式
            /// </summary>
            Network,
            /// <summary>
            /// 独立模式
            /// </summary>
            Single
        }

        public static UsageMode CurrentUsageMode { get; set; } = UsageMode.Network;

        /// <summary>
        /// 教室中有无本地答题器名单
        /// </summary>
        public static bool HasLocalAdpaterList { get; set; } = false;

        public static void UpdateStudentList(List<StudentInfo> newList)
        {
            // A null or empty batch is ignored, so nothing is logged, cached or sent on.
            if (newList == null || newList.Count <= 0)
            {
                return;
            }
            Console.WriteLine("答题器名单修改SN:{0}", string.Join(",", newList.Select(p => p.Kid)));
            var sns = newList.Select(p => p.Kid);
            // Matching entries are removed before appending; cached Kids A,B plus batch B,C yield
            // A,B,C with B replaced.
            StudentList.RemoveAll(p => sns.Contains(p.Kid));
            StudentList.AddRange(newList);

            //通知服务端
            K12AnwerAdapterSessionFactory.UpdateSessionInfo(newList);
        }
    }
}
