/*
 * Wraps one Aliyun OSS client for a fixed bucket behind a lazily created singleton; the private
 * constructor builds the static client on the first Instance access. UploadFile stores a local
 * file under its bare file name and returns that key, or logs any failure and returns an empty
 * string. DownloadFile streams an object into a local file, logging and then rethrowing any error,
 * so callers must handle failures themselves.
 */
using Aliyun.OSS;
using System;
using System.IO;

namespace K12SmartLessonForPad.Forms.Manager
{
    public class AliyunOssManager
    {
        const string accessKeyId = "YOUR_ACCESS_KEY_ID";
        const string accessKeySecret = "YOUR_ACCESS_KEY_SECRET";
        const string endpoint = "oss-cn-hangzhou.aliyuncs.com";
        const string bucketName = "k12-cloud-classroom";

        private static AliyunOssManager _instance;
        private static OssClient client;
        private AliyunOssManager()
        {
            client = new OssClient(endpoint, accessKeyId, accessKeySecret);
        }
        public static AliyunOssManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AliyunOssManager();
                }
                return _instance;
            }
        }

        public string UploadFile(string fullName)
        {
            try
            {
                LoggerManager.LogInstance.Debug("--开始上传文件:" + fullName);
                // Path.GetFileName drops the folder, so D:\docs\lesson.pdf is stored under the key
                // lesson.pdf, and two files with the same name share one key.
                string fileNameKey = Path.GetFileName(fullName);
                client.PutObject(bucketName, fileNameKey, fullName);
                LoggerManager.LogInstance.Debug("--结束上传文件");
                return fileNameKey;
            }
            catch (OssException ex)
            {
                LoggerManager.LogInstance.ErrorFormat("Failed with error code: {0}; Error info: {1}. \nRequestID:{2}\tHostID:{3}",
                    ex.ErrorCode, ex.Message, ex.RequestId, ex.HostId);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// 从阿里云下载文件
        /// </summary>
        /// <param name="fileNameKey">阿里云key值</param>
        /// <param name="saveFullName">文件保存绝对路径</param>
        public void DownloadFile(string fileNameKey,string saveFullName)
        {
            try
            {
                LoggerManager.LogInstance.Debug("--开始下载文件:" + fileNameKey);
                using (var content = client.GetObject(bucketName, fileNameKey).Content)
                {
                    // FileMode.Create replaces any existing file at saveFullName.
                    using (var fileStream = File.Open(saveFullName, FileMode.Create))
                    {
                        int length = 4096;
                        byte[] buf = new byte[length];
                        do
                        {
                            // length carries the count from the previous Read and is reused as the
                            // next request size. The final Read returns 0, the zero-length write
                            // does nothing, and the loop ends.
                            length = content.Read(buf, 0, length);
                            fileStream.Write(buf, 0, length);
                        } while (length != 0);
                    }
                }
                LoggerManager.LogInstance.Debug("--结束下载文件");
            }
            catch (OssException ex)
            {
                LoggerManager.LogInstance.ErrorFormat("Failed with error code: {0}; Error info: {1}. \nRequestID:{2}\tHostID:{3}",
                    ex.ErrorCode, ex.Message, ex.RequestId, ex.HostId);
                throw;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
                throw;
            }
        }
    }
}
