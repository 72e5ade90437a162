using System;

namespace K12SmartLessonForPad.Forms.Models
{
    public class Constants
    {
        //The types of document
        [Flags]
        public enum DocumentType
        {
            /// <summary>
            /// None is 1, not 0, so it is a real bit that can be combined with the others.
            /// </summary>
            None = 1,
            Document = 2,
            PPT = 4,
            Image = 8
        }

        public static DocumentType CurrentDocumentType { get; set; } = DocumentType.None;

    }
}
