using System;
using K12SmartLessonForPad.Forms.Models.EventModels;
namespace K12SmartLessonForPad.Forms.Models
{
    public class Constants
    {
        public Constants()
        {
        }
        /// <summary>
        /// None is the bit 1 rather than 0, so it combines like any other flag. The values are 1,
        /// 2, 4 and 8, so Document | Image is 10.
        /// </summary>
        [Flags]
        public enum DocumentType
        {
            /// <summary>
            /// 无
            /// </summary>
            None = 1,
            /// <summary>
            /// 文档
            /// </summary>
            Document = 1 << 1,
            /// <summary>
            /// PPT
            /// </summary>
            PPT = 1 << 2,
            /// <summary>
            /// 图片
            /// </summary>
            Image = 1 << 3
        }



        /// <summary>
        /// 当前课堂类型
        /// </summary>
        public static DocumentType CurrentDocumentType { get; set; } = DocumentType.None;

        /// <summary>
        /// The flag of FrmImage.Execute: 0 opens a picture, 1 zooms or turns it, 2 draws on it.
        /// </summary>
        public static class HistoryType
        {
            public const int Image = 0;
            public const int YunXu = 1;
            public const int Draw = 2;
        }

    }
}
