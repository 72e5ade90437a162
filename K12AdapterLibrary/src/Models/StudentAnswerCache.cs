/*
 * Keeps one string per kid key in a static dictionary shared across the process, and nothing here
 * touches a file. WriteAnswerFile adds or replaces an entry, GetAnswer returns the stored value or
 * null, and DeleteAnswerFile swaps in a new empty dictionary. The question sender calls
 * DeleteAnswerFile before each WKDL or GDDL send.
 */
using System;
using System.Collections.Generic;

namespace K12AdapterLibrary.Models
{
    public class StudentAnswerCache
    {
        /// <summary>
        /// Not readonly because DeleteAnswerFile replaces the whole dictionary.
        /// </summary>
        private static Dictionary<string, string> BackAnswer = new Dictionary<string, string>();

        private static readonly object lockFile = new object();

        /// <summary>
        /// A second write for the same kid overwrites the first; writing 'A' and then 'B' for one
        /// kid leaves 'B'.
        /// </summary>
        public static void WriteAnswerFile(string kid, string data)
        {
            try
            {
                lock (lockFile)
                {
                    if (!BackAnswer.ContainsKey(kid))
                    {
                        BackAnswer.Add(kid, data);
                    }
                    else
                    {
                        BackAnswer[kid] = data;
                    }
                }
            }
            catch (Exception e)
            {

            }
        }

        public static void DeleteAnswerFile()
        {
            try 
            { 
                BackAnswer = new Dictionary<string, string>();
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Returns null when the kid has no entry, which includes any time after DeleteAnswerFile.
        /// </summary>
        public static string GetAnswer(string kid)
        {
            lock (lockFile)
            {
                string value;
                if (BackAnswer.TryGetValue(kid, out value))
                {
                    return value;
                }
            }

            return null;
        }

    }
}
