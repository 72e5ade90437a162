/*
 * Copies files and derives folder names for documents. Both copy methods catch and log exceptions
 * and then return an empty string, so callers test for empty rather than catching.
 * CopyFileToAssignPath also returns empty when the source does not exist.
 */
using K12SmartLessonForPad.Forms.Manager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace K12SmartLessonForPad.Forms.Utility
{
    public class FileOperaterHelper
    {
        /// <summary>
        /// 拷贝文件到指定的路径中
        /// </summary>
        public static string CopyFileToAssignPath(string filePath, string assignPath)
        {
            string storeFloder = string.Empty;
            try
            {
                FileInfo fileinfo = new FileInfo(filePath);
                if (fileinfo.Exists)
                {
                    // assignPath is the full target file path, and an existing file there is
                    // overwritten; the result is the folder holding the copy.
                    storeFloder = fileinfo.CopyTo(assignPath, true).DirectoryName;

                    //文件属性设置  
                    File.SetAttributes(assignPath, FileAttributes.Normal);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }

            return storeFloder;
        }

        /// <summary>
        /// 获取文档文件夹名字
        /// </summary>
        public static string GetDocumentFileName(string filePath, string sourceFileType = "")
        {
            if (string.IsNullOrWhiteSpace(filePath)) { return string.Empty; }

            var extendName = string.Empty;
            if (!string.IsNullOrWhiteSpace(sourceFileType))
            {
                // Only the text after the last dot is kept, so "x.doc" gives "doc"; a value with
                // no dot is used whole.
                extendName = sourceFileType.Split('.').LastOrDefault();
            }
            else
            {
                extendName = Path.GetExtension(filePath).Split('.').LastOrDefault();
            }

            // "C:\a\lesson.pptx" gives "pptx_lesson"; a path with no extension gives "_lesson".
            string fileFloder = extendName + "_" + Path.GetFileNameWithoutExtension(filePath);
            return fileFloder;
        }

        /// <summary>
        /// 复制文件到指定文件夹
        /// </summary>
        public static string CopyFile(string sourceFullname, string destDir, string destFileName, bool isOverWrite = true)
        {
            try
            {
                if (String.IsNullOrWhiteSpace(destFileName))
                {
                    // An empty or blank destFileName keeps the source file's own name.
                    destFileName = Path.GetFileName(sourceFullname);
                }

                string destFullname = Path.Combine(destDir, destFileName);

                if (!File.Exists(destFullname))
                {
                    FileInfo sourceFileInfo = new FileInfo(sourceFullname);
                    sourceFileInfo.CopyTo(destFullname);
                }
                else
                {
                    if (isOverWrite)
                    {
                        FileInfo sourceFileInfo = new FileInfo(sourceFullname);
                        sourceFileInfo.CopyTo(destFullname, true);
                    }
                    else
                    {
                        destFileName = Path.GetFileNameWithoutExtension(sourceFullname);
                        string extendName = Path.GetExtension(sourceFullname);
                        // When overwriting is off, a name taken in destDir is avoided by a
                        // second-resolution timestamp, as name_yyyyMMddHHmmss.ext, built from the
                        // source name rather than destFileName.
                        destFullname = Path.Combine(destDir, destFileName + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + extendName);
                        FileInfo sourceFileInfo = new FileInfo(sourceFullname);
                        sourceFileInfo.CopyTo(destFullname, true);
                    }
                }

                return destFullname;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
            // Reached only after an exception, so the empty string means the copy failed.
            return string.Empty;
        }
    }
}
