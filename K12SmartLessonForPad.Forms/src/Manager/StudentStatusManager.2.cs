/*
 * Returns the connected students from the connection layer that matches CacheDataFactory.Type: the
 * socket session factory for SocketServer and the answer adapter for IClicker. Any other type gets
 * a new empty list, so callers can enumerate the result without a null check. Changes made to that
 * empty list are lost.
 */
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.SuperSocket;
using System;
using System.Collections.Generic;

namespace K12SmartLessonForPad.Forms.Manager
{
    public class StudentStatusManager
    {
        public static List<Tuple<string, string>> ConnectStudent
        {
            get
            { 
                if (CacheDataFactory.Type == PCUsageType.SocketServer)
                {
                    return K12SessionFactory.ConnectStudent;
                }
                else if (CacheDataFactory.Type == PCUsageType.IClicker)
                {
                    return K12AdapterLibrary.AnswerAdapter.K12AnwerAdapterSessionFactory.ConnectStudent;
                }
                // A new list is created on every call for unmatched types.
                return new List<Tuple<string, string>>();
            }
        }
        public static List<string> GetAllConnectStudentKid
        {
            get
            {
                if (CacheDataFactory.Type == PCUsageType.SocketServer)
                {
                    return K12SessionFactory.GetAllConnectStudentKid;
                }
                else if (CacheDataFactory.Type == PCUsageType.IClicker)
                {
                    return K12AdapterLibrary.AnswerAdapter.K12AnwerAdapterSessionFactory.GetAllConnectStudentKid;
                }
                return new List<string>();
            }
        }
    }
}
