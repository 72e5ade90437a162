/*
 * Rewrites a courseware URL by replacing each listed ASCII or full-width punctuation character
 * with a fixed lowercase letter and deleting spaces.
 */
using System;
using System.Collections.Generic;

namespace K12SmartLessonForPad.Forms.Utility
{
    /// <summary>
    /// LESSON URL编码器
    /// </summary>
    public class UrlEncoder
    {
        private static Dictionary<string, string> mMapper = new Dictionary<string, string>() {
            { "!", "a" },
            { "@", "b" },
            { "#", "c" },
            { "$", "d" },
            { "%", "e" },
            { "^", "f" },
            { "&", "g" },
            { "*", "h" },
            { "(", "i" },
            { ")", "j" },
            { "！", "k" },
            { "￥", "l" },
            { "（", "m" },
            { "）", "n" },
            { "?", "o" },
            { "？", "p" },
            { "…", "q" },
            { "：", "r" },
            { "《", "s" },
            { "》", "t" },
            { " ", "" }
        };

        /// <summary>
        /// 编码（把课件的URL，变为适合的URL）
        /// </summary>
        /// <param name="str">结果字符串</param>
        /// <returns></returns>
        public static string Encode(string str)
        {
            foreach (KeyValuePair<string, string> kp in mMapper)
            {
                // Every occurrence of a key is replaced, so "a b(1)" becomes "abi1j". No
                // replacement contains a key, so the order of replacements does not change the
                // result.
                if (str.Contains(kp.Key))
                {
                    str = str.Replace(kp.Key, kp.Value);
                }
            }
            // Spaces are already gone, so Trim only strips other leading or trailing whitespace
            // such as tabs or line breaks.
            str = str.Trim();
            return str;
        }
    }
}
