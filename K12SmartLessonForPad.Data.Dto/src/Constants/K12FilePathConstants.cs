/*
 * Builds local folder paths under the Nginx base folder, and the HTTP links Nginx serves for them,
 * for each kind of file. Each path property joins NginxConfig.BasicFileFolder with a relative
 * part, often the signed-in teacher's Kid from CacheDataFactory. It then creates the folder if it
 * is missing and returns the full path, so reading a property makes the directory as a side
 * effect. The link builders map a FileNames value to the same relative parts and prefix the local
 * IP and Nginx port, so CacheSetupData.CurrentIp and CacheDataFactory.TeacherKid need to be set
 * first.
 */
namespace K12SmartLessonForPad.Data.Dto.Constants
{
    using K12SmartLessonForPad.Data.Dto.DataCache;
    using System.IO;

    public class K12FilePathConstants
    {
        //nginx相对路径
        /// <summary>
        /// Nginx上传文件夹
        /// </summary>
        public static string UploadFilePath
        {
            get
            {
                // TrimStart keeps Path.Combine from treating the part as rooted. With a null Kid
                // the relative part is "/UploadFiles"; trimmed to "UploadFiles", it stays under
                // the base folder. GetFullPath turns the joined path into an absolute one.
                string path = Path.Combine(NginxConfig.BasicFileFolder, FileRelativeLocation().TrimStart('/'));
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return Path.GetFullPath(path);
            }
        }
        /// <summary>
        /// Nginx 全局上传文件夹
        /// </summary>
        public static string UploadGlobalFilePath
        {
            get
            {
                // The global folder has no teacher segment, so every teacher resolves to the same
                // directory.
                string path = Path.Combine(NginxConfig.BasicFileFolder, GlobalFileRelativeLocation());
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return Path.GetFullPath(path);
            }
        }

        /// <summary>
        /// Nginx上传文件夹
        /// </summary>
        public static string UploadSharedFilePath
        {
            get
            {
                // Shared files are stored in the teacher's upload folder, the same folder that the
                // SharedFiles link in GetFileUrlAddress points to.
                string path = Path.Combine(NginxConfig.BasicFileFolder, FileRelativeLocation().TrimStart('/'));
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return Path.GetFullPath(path);
            }
        }

        /// <summary>
        /// Nginx存储文件夹
        /// </summary>
        public static string UploadStorageFilePath
        {
            get
            {
                // The storage folder is not split per teacher.
                string path = Path.Combine(NginxConfig.BasicFileFolder, FileNames.StorageFiles.ToString());
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return Path.GetFullPath(path);
            }
        }

        /// <summary>
        /// Image文件夹
        /// </summary>
        public static string DocumentImageFilePath
        {
            get
            {
                // An empty or whitespace Kid becomes string.Empty, which Path.Combine skips,
                // giving base/DocumentImagesFiles instead of a per-teacher folder.
                string path = Path.Combine(NginxConfig.BasicFileFolder, string.IsNullOrWhiteSpace(CacheDataFactory.TeacherKid) ? string.Empty : CacheDataFactory.TeacherKid.ToString(), FileNames.DocumentImagesFiles.ToString());
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return Path.GetFullPath(path);
            }
        }

        /// <summary>
        /// 录制文件夹
        /// </summary>
        public static string CaptureRecordFilePath
        {
            get
            {
                // The teacher Kid is the middle segment, for example base/123/CaptureRecordFiles.
                string path = Path.Combine(NginxConfig.BasicFileFolder, CacheDataFactory.TeacherKid.ToString(), FileNames.CaptureRecordFiles.ToString());
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return Path.GetFullPath(path);
            }
        }

        /// <summary>
        /// Takes the Kid from the caller instead of the cache, so it can build any teacher's
        /// page-picture folder.
        /// </summary>
        public static string GetDocumentImageFilePath(string teacherKid) //直接传Kid
        {
            string path = Path.Combine(NginxConfig.BasicFileFolder, teacherKid, FileNames.DocumentImagesFiles.ToString());
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return Path.GetFullPath(path);
        }

        //文件夹相对于用户根文件夹
        private static string FileRelativeLocation()
        {
            // A null Kid yields "/UploadFiles", which is why UploadFilePath trims the leading
            // slash.
            return CacheDataFactory.TeacherKid + "/" + FileNames.UploadFiles.ToString();
        }
        private static string FileStorageRelativeLocation()
        {
            return FileNames.StorageFiles.ToString();
        }
        private static string GlobalFileRelativeLocation()
        {
            return FileNames.GlobalFiles.ToString();
        }

        private static string CaptureRecordLocation()
        {
            return CacheDataFactory.TeacherKid + "/" + FileNames.CaptureRecordFiles.ToString();
        }

        private static string DocumentFileRelativeLocation()
        {
            // Gives "/{Kid}/DocumentImagesFiles/", with slashes on both ends.
            return string.Format("/{0}/{1}/", CacheDataFactory.TeacherKid, FileNames.DocumentImagesFiles.ToString());
        }
        public static string GetFileUrlAddress(string fileName, FileNames fileType)
        {
            string location = string.Empty;
            switch (fileType)
            {
                case FileNames.UploadFiles:
                    {
                        location = FileRelativeLocation();
                        break;
                    }
                case FileNames.GlobalFiles:
                // Installers share the global folder with the other global files.
                case FileNames.APK:
                    {
                        location = GlobalFileRelativeLocation();
                        break;
                    }
                case FileNames.SharedFiles:
                    {
                        location = FileRelativeLocation();
                        break;
                    }
                case FileNames.CloudFiles:
                    {
                        location = CloudFileRelativeLocation();
                        break;
                    }
                case FileNames.DocumentImagesFiles:
                case FileNames.UploadFilePath:
                    //NGNIX
                    location = CacheDataFactory.TeacherKid + "/" + FileNames.DocumentImagesFiles.ToString() + "/";
                    // This branch returns early without fileName: the result is the teacher's
                    // page-picture folder link, ending in '/'.
                    return "http://" + CacheSetupData.CurrentIp + ":" + NginxConfig.NginxPort + "/" + location;
                case FileNames.CaptureRecordFiles:
                    {
                        location = CaptureRecordLocation();
                        break;
                    }
                case FileNames.StorageFiles:
                // Both names resolve to the storage folder, which has no teacher segment.
                case FileNames.UPLOADFILENAME:
                    {
                        location = FileStorageRelativeLocation();
                        break;
                    }

                // Every kind not listed above, including DefaultFiles, links into the teacher's
                // upload folder.
                default:
                    {
                        location = FileRelativeLocation();
                        break;
                    }
            }


            // TrimEnd removes only trailing whitespace from the name; the name itself is not
            // escaped.
            return "http://" + CacheSetupData.CurrentIp + ":" + NginxConfig.NginxPort + "/" + location + "/" + fileName.TrimEnd();
        }

        // 获取云教室上传文件路径
        public static string GetCloudClassRoomUploadFileUrlAddress(string fileName, string classKey)
        {
            // Cloud-classroom links sit under CloudFiles/{classKey}, without a teacher segment.
            string location = CloudFileRelativeLocation() + "/" + classKey;
            return "http://" + CacheSetupData.CurrentIp + ":" + NginxConfig.NginxPort + "/" + location + "/" + fileName.TrimEnd();
        }

        // 获取云教室解压后文件目录
        public static string GetCloudDecompressFilePath(string classKey)
        {
            // Each class key gets its own folder under CloudFiles, created on first request.
            string path = Path.Combine(NginxConfig.BasicFileFolder, CloudFileRelativeLocation(), classKey);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return Path.GetFullPath(path);
        }

        private static string CloudFileRelativeLocation()
        {
            return FileNames.CloudFiles.ToString();
        }
    }

    /// <summary>
    /// The first eight names are used through ToString as folder and URL segments, so renaming one
    /// changes both the disk layout and the links.
    /// </summary>
    public enum FileNames
    {
        DefaultFiles,
        GlobalFiles,  
        UploadFiles,
        SharedFiles,
        DocumentImagesFiles,
        CaptureRecordFiles,
        CloudFiles,
        StorageFiles,
        // Link kinds named by the callers: installers (APK) lie in GlobalFiles, a correcting paper
        // (UPLOADFILENAME) in StorageFiles, the page pictures' folder (UploadFilePath) in
        // DocumentImagesFiles, the others in the teacher's upload folder (the default branch of
        // GetFileUrlAddress).
        APK,
        Upload,
        UploadFile,
        UploadFilePath,
        UPLOADFILENAME,
        CloudTeach,
        PaintingFileName,
        KingHandAnswerFileName,
        STUFILES,
        STUDENTEXTEN,
        STUSHARESFLIES,
        StudentCommonFiles,
        WritePad_AnswerThumbs,
        MultiScreenDistributeSubject
    }
}
