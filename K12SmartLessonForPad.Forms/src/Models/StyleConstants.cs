/*
 * Shared UI colours. Each is a static readonly Color built once from RGB values and exposed
 * through a get-only static property.
 */
using System.Drawing;

namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// 样式
    /// </summary>
    public class StyleConstants
    {
        /// <summary>
        /// 文字默认颜色
        /// </summary>
        static readonly Color textGreyColor = Color.FromArgb(51, 51, 51);
        /// <summary>
        /// Color is a struct, so each read returns a copy; callers cannot alter the shared value.
        /// </summary>
        public static Color TextGreyColor
        {
            get { return textGreyColor; }
        }
        /// <summary>
        /// 按钮蓝色
        /// </summary>
        static readonly Color buttonBlueColor = Color.FromArgb(82, 167, 251);
        public static Color ButtonBlueColor
        {
            get { return buttonBlueColor; }
        }
        /// <summary>
        /// 按钮边框灰色
        /// </summary>
        static readonly Color buttonBorderColor = Color.FromArgb(229, 229, 229);
        public static Color ButtonBorderColor
        {
            get { return buttonBorderColor; }
        }
        /// <summary>
        /// 灰色（Overlay2）
        /// </summary>
        static readonly Color mutilGreyColor = Color.FromArgb(165, 180, 205);
        /// <summary>
        /// FromArgb with three arguments sets alpha to 255, so every colour in this class is fully
        /// opaque.
        /// </summary>
        public static Color MutilGreyColor
        {
            get { return mutilGreyColor; }
        }
        /// <summary>
        /// 蓝色（Overlay2）
        /// </summary>
        static readonly Color mutilBlueColor = Color.FromArgb(98, 180, 251);
        public static Color MutilBlueColor
        {
            get { return mutilBlueColor; }
        }
    }
}
