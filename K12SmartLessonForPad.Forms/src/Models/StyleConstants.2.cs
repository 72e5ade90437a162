using System.Drawing;

namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// 风格常量类
    /// </summary>
    public class StyleConstants
    {
        /// <summary>
        /// The fields are private and exposed without setters, so callers cannot replace them. As
        /// hex these are #333333, #52A7FB and #E5E5E5.
        /// </summary>
        private static Color textGreyColor = Color.FromArgb(51, 51, 51);
        private static Color buttonBlueColor = Color.FromArgb(82, 167, 251);
        private static Color buttonBorderColor = Color.FromArgb(229, 229, 229);
        
        /// <summary>
        /// 文字灰色
        /// </summary>
        public static Color TextGreyColor => textGreyColor;

        /// <summary>
        /// 按钮蓝色
        /// </summary>
        public static Color ButtonBlueColor => buttonBlueColor;

        /// <summary>
        /// 按钮边框
        /// </summary>
        public static Color ButtonBorderColor => buttonBorderColor;
    }
}
