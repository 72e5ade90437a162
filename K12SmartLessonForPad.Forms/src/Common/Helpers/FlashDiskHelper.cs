using System;
using System.Collections.Generic;
using System.Configuration;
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

        /// <summary>
        /// The roots of the USB disks: the removable drives that are ready, or the folder that the
        /// setting FlashDiskFolder names (a machine without such drives, as in tries and tests).
        /// </summary>
        public static List<string> GetDisks()
        {
            var folder = ConfigurationManager.AppSettings["FlashDiskFolder"];
            if (!string.IsNullOrWhiteSpace(folder))
            {
                return new List<string> { Path.GetFullPath(folder) };
            }
            return DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Removable && d.IsReady).Select(d => d.RootDirectory.FullName).ToList();
        }

        /// <summary>
        /// Whether the path lies on one of the disks (a disk root included).
        /// </summary>
        public static bool IsOnDisk(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }
            var fullName = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return GetDisks().Any(d => fullName.StartsWith(d.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase));
        }
    }
}
