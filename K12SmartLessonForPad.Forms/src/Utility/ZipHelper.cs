/*
 * Unpacks and builds zip archives with SharpZipLib. Decompress streams entries into one base
 * directory and creates an entry's folder only when it resolves inside that directory.
 * DecompressFullName runs Decompress, then reopens the archive to list the file paths written.
 * ZipFile walks a folder recursively through zip and stores each file under its path relative to
 * that folder.
 */
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO;

namespace K12SmartLessonForPad.Forms.Utility
{
    /// <summary>
    /// 压缩解压帮助类
    /// </summary>
    public class ZipHelper
    {
        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="baseDirectoryName"></param>
        /// <returns></returns>
        public static bool Decompress(string filePath, string baseDirectoryName)
        {
            try
            {
                using (ZipInputStream zipStream = new ZipInputStream(File.OpenRead(filePath)))
                {
                    ZipEntry theEntry;
                    while ((theEntry = zipStream.GetNextEntry()) != null)
                    {
                        // The entry's folder part only decides which directory is created;
                        // fileName keeps just the bare name, so every file lands directly in
                        // baseDirectoryName. Entries "a/x.txt" and "b/x.txt" both write to
                        // base\x.txt, and the later one overwrites the first.
                        string directoryName = Path.Combine(baseDirectoryName, Path.GetDirectoryName(theEntry.Name));
                        string fileName = Path.Combine(baseDirectoryName, Path.GetFileName(theEntry.Name));

                        // Folders that resolve outside the base, for example through "..", are not
                        // created.
                        if (!String.IsNullOrWhiteSpace(directoryName) && IsInsideDirectory(baseDirectoryName, directoryName))
                        {
                            Directory.CreateDirectory(directoryName);
                        }

                        // Directory entries end in a separator and so have an empty file name;
                        // they create no file.
                        if (!String.IsNullOrWhiteSpace(Path.GetFileName(theEntry.Name)))
                        {
                            using (FileStream streamWriter = File.Create(fileName))
                            {

                                int size = 4096;
                                byte[] data = new byte[4096];
                                while (true)
                                {
                                    // Read returns 0 at the end of the current entry, not of the
                                    // whole archive, and that ends this copy loop.
                                    size = zipStream.Read(data, 0, data.Length);
                                    if (size > 0)
                                    {
                                        streamWriter.Write(data, 0, size);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception exp)
            {
                return false;
            }
        }

        /// <summary>
        /// Unpacks like Decompress and returns the full names of the files written, one per name
        /// (empty when the archive cannot be read).
        /// </summary>
        public static List<string> DecompressFullName(string filePath, string baseDirectoryName)
        {
            var names = new List<string>();
            // Extraction runs first, so an archive that cannot be read gives an empty list.
            if (!Decompress(filePath, baseDirectoryName))
            {
                return names;
            }
            using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(filePath))
            {
                foreach (ZipEntry entry in zip)
                {
                    // The name is built the same way as Decompress's fileName, so it matches the
                    // file on disk; the Contains check drops the duplicates that flattening
                    // produces. Exceptions from reopening the archive are not caught here.
                    string name = Path.Combine(baseDirectoryName, Path.GetFileName(entry.Name));
                    if (entry.IsFile && !names.Contains(name))
                    {
                        names.Add(name);
                    }
                }
            }
            return names;
        }

        private static bool IsInsideDirectory(string baseDirectoryName, string path)
        {
            // Both paths are made absolute and given exactly one trailing separator before the
            // prefix test. So base "C:\out" accepts "C:\out\sub" but rejects the sibling
            // "C:\outer". An empty base means the current directory, and the comparison ignores
            // case.
            string basePath = Path.GetFullPath(String.IsNullOrEmpty(baseDirectoryName) ? "." : baseDirectoryName)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

      

        /// <summary>
        /// 压缩文件
        /// </summary>
        /// <param name="strFile"></param>
        /// <param name="strZip"></param>
        public static void ZipFile(string strFile, string strZip)
        {
            // The trailing separator lets zip use the last backslash of this root as the cut point
            // for relative entry names.
            if (strFile[strFile.Length - 1] != Path.DirectorySeparatorChar)
                strFile += Path.DirectorySeparatorChar;
            ZipOutputStream zipStream = new ZipOutputStream(File.Create(strZip));
            // This sets compression level 6 on SharpZipLib's 0 to 9 scale.
            zipStream.SetLevel(6);
            zip(strFile, zipStream, strFile);
            // Finish writes the archive's closing central directory, and Close then releases the
            // file.
            zipStream.Finish();
            zipStream.Close();
        }

        /// <summary>
        /// 压缩方法
        /// </summary>
        /// <param name="strFile"></param>
        /// <param name="s"></param>
        /// <param name="staticFile"></param>
        static void zip(string strFile, ZipOutputStream s, string staticFile)
        {
            if (strFile[strFile.Length - 1] != Path.DirectorySeparatorChar) strFile += Path.DirectorySeparatorChar;
            Crc32 crc = new Crc32();
            // The list holds both files and subfolders. Subfolders recurse with the same
            // staticFile root, and an empty folder adds no entry.
            string[] filenames = Directory.GetFileSystemEntries(strFile);
            foreach (string file in filenames)
            {
                if (Directory.Exists(file))
                {
                    zip(file, s, staticFile);
                }
                else
                {
                    FileStream fs = File.OpenRead(file);
                    // The whole file is loaded into memory so that its size and CRC can be set on
                    // the entry before it is written.
                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, buffer.Length);
                    // With root "C:\data\", the last backslash is at index 7, so
                    // "C:\data\sub\a.txt" is stored as "sub\a.txt".
                    ZipEntry entry = new ZipEntry(file.Substring(staticFile.LastIndexOf("\\") + 1));
                    entry.DateTime = DateTime.Now;
                    entry.Size = fs.Length;
                    fs.Close();
                    // One Crc32 is shared by all files in this folder, so it is reset before each
                    // file.
                    crc.Reset();
                    crc.Update(buffer);
                    entry.Crc = crc.Value;
                    s.PutNextEntry(entry);
                    s.Write(buffer, 0, buffer.Length);
                }
            }
        }

    }
}
