using K12AdapterLibrary.AnswerAdapter;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.SuperSocket;
using System;
using System.Collections.Generic;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// Picks the session source by CacheDataFactory.Type, which is read again on every access.
    /// </summary>
    public class StudentStatusManager
    {
        /// <summary>
        /// item1:stuid,item2:MachineName
        /// </summary>
        public static List<Tuple<string, string>> ConnectStudent
        {
            get
            {
                // Any other usage type gets a new empty list rather than null, so callers can
                // enumerate without a check. Changes to that list reach no session.
                if (CacheDataFactory.Type == PCUsageType.WISDOM_CLASSROOM)
                {
                    return K12SessionFactory.ConnectStudent;
                }
                else if (CacheDataFactory.Type == PCUsageType.CLICKER)
                {
                    return K12AnwerAdapterSessionFactory.ConnectStudent;
                }
                else
                {
                    return new List<Tuple<string,string>>();
                }
            }
        }

        /// <summary>
        /// Follows the same type rule and empty-list fallback as ConnectStudent.
        /// </summary>
        public static List<string> GetAllConnectStudentKid
        {
            get
            {
                if (CacheDataFactory.Type == PCUsageType.WISDOM_CLASSROOM)
                {
                    return K12SessionFactory.GetAllConnectStudentKid;
                }
                else if (CacheDataFactory.Type == PCUsageType.CLICKER)
                {
                    return K12AnwerAdapterSessionFactory.GetAllConnectStudentKid;
                }
                else
                {
                    return new List<string>();
                }
            }
        }
    }
}
