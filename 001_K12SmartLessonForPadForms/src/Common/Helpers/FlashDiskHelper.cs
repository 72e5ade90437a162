using System.IO;
using System.Linq;
using K12SmartLesson.Common.Enums;

namespace K12SmartLesson.Common.Helpers
{
    public static class FlashDiskHelper
    {
        private static readonly string[] AudioExtensions = { ".mp3", ".wav", ".wma", ".aac", ".m4a", ".ogg", ".flac", ".amr" };

        /// <summary>
        /// The group a file belongs to, from the extension of its path or URL (any case).
        /// </summary>
        public static FileType DocumentGroup(string path)
        {
            var extension = Path.GetExtension(path ?? string.Empty).ToLowerInvariant();
            return AudioExtensions.Contains(extension) ? FileType.Audio : FileType.Other;
        }
    }
}
