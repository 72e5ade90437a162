/*
 * Packs a directory tree into a Zip file, and extracts archives into a folder while reporting
 * progress on the event bus. Zips builds the archive through ZipRecursion, then writes it with
 * Deflate. Decompression publishes DecompressProgressEventModel as (total, 0) at the start,
 * (total, index) after each handled entry, and (0, 0) when it finishes or fails.
 */
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models.EventModels;
using SharpCompress.Archives;
using SharpCompress.Archives.Zip;
using SharpCompress.Common;
using SharpCompress.Common.Zip;
using SharpCompress.Writers;
using System;
using System.IO;
using System.Linq;

namespace K12SmartLessonForPad.Forms.Utility
{
    /// <summary>
    /// 压缩辅助类
    /// </summary>
    public class RarHelper
    {
        public static void Zips(string targetFile, string zipFile)
        {
            using (var archive = ZipArchive.Create())
            {
                // All entries must be added before SaveTo, because the file streams opened in
                // ZipRecursion are read only during the save.
                ZipRecursion(targetFile, archive);
                var fs = new FileStream(zipFile, FileMode.Create, FileAccess.Write);
                archive.SaveTo(fs, CompressionType.Deflate);
                fs.Close();
            }
        }

        public static void ZipRecursion(string fullName, ZipArchive archive)
        {

            DirectoryInfo root = new DirectoryInfo(fullName);
            DirectoryInfo[] dirs = root.GetDirectories();
            foreach (var item in dirs)
            {
                if (Directory.Exists(item.FullName))
                {
                    // The recursion visits subdirectories first, so files in deeper folders are
                    // added before the files of their parent.
                    ZipRecursion(item.FullName, archive);
                }
            }

            FileInfo[] files = root.GetFiles();
            foreach (var item in files)
            {
                // The entry key is the file's absolute path, so the archive stores full paths
                // rather than paths relative to targetFile. The true argument lets the archive
                // close each opened stream when it is disposed.
                archive.AddEntry(item.FullName, item.OpenRead(), true);
            }
        }

        /// <summary>
        /// Zip解压
        /// </summary>
        /// <param name="targetFile"></param>
        /// <param name="zipFile"></param>
        public static void Decompression(string targetFile, string zipFile)
        {
            try
            {
                // Here targetFile is the archive to open and zipFile is the destination folder.
                // ArchiveFactory detects the archive format from its content.
                var archive = ArchiveFactory.Open(targetFile);

                //发布事件，把总共文件数量发布出去
                EventBusManager.Instance.Publish<DecompressProgressEventModel>(new DecompressProgressEventModel(archive.Entries.Count(), 0));
                int index = 0;
                foreach (var entry in archive.Entries)
                {
                    //更新进度条
                    index++;
                    // index also counts directory entries, so it reaches the total even though
                    // directories are never written out.
                    if (!entry.IsDirectory)
                    {
                        if (File.Exists(Path.Combine(zipFile, entry.Key)))
                        {
                            // Skipping existing files also skips their progress event. Example:
                            // with 10 entries where entries 4 to 6 already exist, events jump from
                            // index 3 to index 7.
                            continue;
                        }
                        entry.WriteToDirectory(zipFile, new ExtractionOptions()
                        {
                            ExtractFullPath = true,
                            Overwrite = true
                        });
                    }
                    EventBusManager.Instance.Publish<DecompressProgressEventModel>(new DecompressProgressEventModel(archive.Entries.Count(), index));
                }
                //发布事件 隐藏进度条
                EventBusManager.Instance.Publish<DecompressProgressEventModel>(new DecompressProgressEventModel(0, 0));
                archive.Dispose();
            }
            catch (Exception e)
            {
                // On failure, (0, 0) is still published so listeners can close the progress
                // display. The error is logged but not rethrown, so the caller cannot tell that
                // extraction failed.
                EventBusManager.Instance.Publish<DecompressProgressEventModel>(new DecompressProgressEventModel(0, 0));
                LoggerManager.LogInstance.Error("Rar解压缩失败", e);
            }
        }
    }
}
