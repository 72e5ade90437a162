using System.IO;
using K12SmartLesson.Common.Enums;

namespace K12SmartLesson.Common.Helpers
{
    public static class DocumentHelper
    {
        /// <summary>
        /// The kind of document a file name names, from its extension (any case).
        /// </summary>
        public static DocumentType DocumentCheck(string fileName)
        {
            switch (Path.GetExtension(fileName ?? string.Empty).ToLowerInvariant())
            {
                case ".ppt":
                case ".pptx":
                    return DocumentType.PowerPoint;
                case ".doc":
                case ".docx":
                    return DocumentType.Word;
                case ".xls":
                case ".xlsx":
                    return DocumentType.Excel;
                case ".pdf":
                    return DocumentType.Pdf;
                case ".swf":
                    return DocumentType.Swf;
                case ".mp3":
                    return DocumentType.Mp3;
                default:
                    return DocumentType.Other;
            }
        }
    }
}
