/*
 * Returns the text of an enum member's DescriptionAttribute, or the member's name when it has
 * none.
 */
using System;
using System.ComponentModel;

namespace K12SmartLessonForPad.Forms.Utility
{
    public class EnumHelper
    {
        /// <summary>
        /// 获取枚举类子项描述信息
        /// </summary>
        /// <param name="enumValue">枚举类子项</param>
        public static string GetEnumDescription(Enum enumValue)
        {
            var enumName = enumValue.ToString();
            var fieldInfo = enumValue.GetType().GetField(enumName);
            var obj = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (obj == null || obj.Length == 0)
            {
                return enumName;
            }
            // Only the first DescriptionAttribute found is used.
            return ((DescriptionAttribute)obj[0]).Description;
        }
    }
}
