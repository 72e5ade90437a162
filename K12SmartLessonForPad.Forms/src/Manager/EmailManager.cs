/*
 * Gathers the application's log folder and emails it as a zipped attachment through SMTP, and
 * counts the successful sends made each day in a small JSON file. SendErrorLog copies the logs
 * into a scratch folder, zips that copy and builds the subject and body from cached teacher data.
 * It then calls SendEmail, which sends the zip, deletes it and bumps the daily counter through
 * ReadRecord and WriteRecord. The class is used through the lazily created Instance singleton.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Windows;
using System.Windows.Forms;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// 邮箱管理类
    /// </summary>
    public class EmailManager : BasePageManager
    {
        // The mail server is the appSettings keys MailServerAddress and MailServerPort, on this machine when unset.
        private static readonly string EmailHost = System.Configuration.ConfigurationManager.AppSettings["MailServerAddress"] ?? "127.0.0.1";//发送邮箱服务器
        /// <summary>
        /// A value that is not a valid integer makes int.Parse throw while the type is first being
        /// initialized.
        /// </summary>
        private static readonly int EmailPort = int.Parse(System.Configuration.ConfigurationManager.AppSettings["MailServerPort"] ?? "25");
        private const string ZipFilename = "Logs.rar";
        private const string LogDirectoryName = "Logs";
        private const string CopyDirectoryName = "CopyLogs";
        private const string SendCountRecordFileName = "EmailSend";
        private const string RecordDirName = "Record";

        private static EmailManager _instance;

        public static EmailManager Instance
        {
            get
            {
                // Created on first access and reused after that, with no locking.
                if (_instance == null)
                {
                    _instance = new EmailManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Returns false on any failure: errors before sending are caught and logged here, and
        /// SendEmail reports its own send failures as false.
        /// </summary>
        public bool SendErrorLog()
        {
            try
            {
                var logPath = Path.Combine(Application.StartupPath, LogDirectoryName);
                var copyPath = Path.Combine(Application.StartupPath, CopyDirectoryName);
                // Clearing the scratch folder first matters because Copy skips files that already
                // exist, so stale copies would otherwise go into the zip.
                DeleteDir(copyPath);
                Directory.CreateDirectory(copyPath);
                Copy(copyPath,logPath);
                var zipPath = Path.Combine(Application.StartupPath, ZipFilename);
                ZipHelper.ZipFile(copyPath,zipPath);
                // Only the copy is removed; the original Logs folder is left untouched, and the
                // zip is deleted later by SendEmail after a successful send.
                DeleteDir(copyPath);
                var subject = "问题日志";
                var body = "PC端未登陆";
                // Without a cached teacher name the generic subject and body above are sent, and
                // the class name, Kid and school code are left out.
                if (!string.IsNullOrWhiteSpace(Data.Dto.DataCache.CacheDataFactory.TeacherName))
                {
                    subject = Data.Dto.DataCache.CacheDataFactory.ClassName + "-" + Data.Dto.DataCache.CacheDataFactory.TeacherName + "的问题日志";
                    body = "教师Kid:" + Data.Dto.DataCache.CacheDataFactory.TeacherKid + ",教师名:" + Data.Dto.DataCache.CacheDataFactory.TeacherName + ",学校编号:" + Data.Dto.DataCache.CacheDataFactory.SchoolCode;
                }
                return SendEmail("errorlogs@mailbox.example", subject, body, zipPath, "errorlogs@mailbox.example", "YOUR_SMTP_PASSWORD");
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":SendErrorLog",e);
                return false;
            }
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="address">接收邮箱地址</param>
        /// <param name="subject">邮件主题</param>
        /// <param name="body">邮件信息</param>
        /// <param name="attachFileName">附件</param>
        /// <param name="username">发送邮箱地址</param>
        /// <param name="password">发送邮箱的密码</param>
        private bool SendEmail(string address, string subject, string body, string attachFileName, string username, string password)
        {
            MailMessage message = new MailMessage();
            try
            {
                var fromAddress = new MailAddress(address, "错误日志");
                // The same address parameter is used as both sender and recipient; username is
                // only used for the SMTP credentials.
                var toAddress = new MailAddress(address, "");

                message.From = fromAddress;
                message.To.Add(toAddress);
                message.Subject = subject;
                message.Body = body;
                if (!string.IsNullOrWhiteSpace(attachFileName))
                {
                    var attach = new Attachment(attachFileName);
                    attach.Name = Path.GetFileName(attachFileName);
                    message.Attachments.Add(attach);
                }

                SmtpClient client = new SmtpClient();
                client.DeliveryMethod = SmtpDeliveryMethod.Network;
                client.Host = EmailHost;
                client.Port = EmailPort;
                client.UseDefaultCredentials = false;
                client.Credentials = new NetworkCredential(username, password);
                client.EnableSsl = true;
                client.Send(message);
                try
                {
                    // The attachments are disposed before the delete because an open Attachment
                    // can keep the file locked.
                    foreach (Attachment at in message.Attachments)
                    {
                            at.Dispose();
                    }
                    // If this delete fails, the error is swallowed and the send still counts as a
                    // success.
                    File.Delete(attachFileName);
                }
                catch (Exception )
                {
                }
                // Example: if the record already holds a count of 3 for today, 4 is written; on a
                // new day ReadRecord returns 0, so 1 is written.
                var sendTimes = ReadRecord();
                WriteRecord(sendTimes + 1);
            }
            catch (Exception)
            {
                // A failed send disposes the attachments too, or the zip stays open and the next
                // send cannot write it again.
                foreach (Attachment at in message.Attachments)
                {
                    at.Dispose();
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 复制文件夹以及内置文件夹内的所有文件
        /// </summary>
        /// <param name="fml_sDst">目标文件夹</param>
        /// <param name="fml_sSrc">源文件夹</param>
        private bool Copy(string fml_sDst, string fml_sSrc)
        {
            // Works as a breadth-first queue: the head directory is processed, its subdirectories
            // are appended, and then the head is removed.
            List<string> l_lstSrc = new List<string>();
            l_lstSrc.Add(fml_sSrc);
            while (l_lstSrc.Count != 0)
            {
                // Maps a source path onto the destination by text replacement, for example
                // "C:\App\Logs\sub" becomes "C:\App\CopyLogs\sub"; every occurrence of the source
                // text is replaced.
                string l_sNowDst = l_lstSrc[0].Replace(fml_sSrc, fml_sDst);

                if (!Directory.Exists(l_sNowDst))
                {
                    Directory.CreateDirectory(l_sNowDst);
                }

                foreach (var l_sFile in new List<string>(Directory.EnumerateFiles(l_lstSrc[0])))
                {
                    FileInfo fiFile = new FileInfo(l_sFile);
                    string fileDst = l_sNowDst + @"\" + fiFile.Name;
                    try
                    {
                        // Existing destination files are kept, and per-file copy errors are
                        // ignored, so a file that cannot be read is simply left out of the copy.
                        if (!File.Exists(fileDst))
                        {
                            File.Copy(l_sFile, fileDst);
                        }
                        else
                        {
                            Console.WriteLine("文件 {0} 已存在，跳过拷贝。", fileDst);
                        }
                    }
                    catch (Exception )
                    {
                    }
                }

                List<string> l_lstDst = new List<string>(Directory.EnumerateDirectories(l_lstSrc[0]));

                l_lstSrc.AddRange(l_lstDst);
                l_lstSrc.RemoveAt(0);

            }
            // Reaches this point only if enumeration never throws; an exception from
            // EnumerateFiles or EnumerateDirectories propagates to the caller.
            return true;
        }

        private void DeleteDir(string dir)
        {
            try
            {
                if (Directory.Exists(dir))
                {
                    // Deletes recursively; failures such as locked files are ignored, so the
                    // folder may survive partly.
                    Directory.Delete(dir, true);
                }
            }
            catch (Exception )
            {
            }
        }
        /// <summary>
        /// The JSON shape of the daily send record, holding a date and the number of sends on that
        /// date.
        /// </summary>
        internal class RecordModel
        {
            public DateTime DateTime { get; set; }

            public int Count { get; set; }
        }

        public int ReadRecord()
        {
            try
            {
                var appPath = Path.Combine(Application.StartupPath, RecordDirName);
                if (!Directory.Exists(appPath))
                {
                    Directory.CreateDirectory(appPath);
                }
                var path = Path.Combine(appPath, SendCountRecordFileName);
                if (!File.Exists(path))
                {
                    // A missing file means nothing has been sent yet, so the count is 0.
                    return 0;
                }
                var record = JsonConvert.DeserializeObject<RecordModel>(File.ReadAllText(path));
                // Only today's count is returned; a record from an earlier day reads as 0, which
                // resets the count each day.
                if (record.DateTime.Date == DateTime.Now.Date)
                {
                    return record.Count;
                }
                return 0;
            }
            catch (Exception)
            {
            }
            // Any read or parse error, including a file that deserializes to null, also yields 0.
            return 0;
        }

        private void WriteRecord(int count)
        {
            try
            {
                var appPath = Path.Combine(Application.StartupPath, RecordDirName);
                if (!Directory.Exists(appPath))
                {
                    Directory.CreateDirectory(appPath);
                }
                var path = Path.Combine(appPath, SendCountRecordFileName);
                var record = new RecordModel();
                // Stores only the date part so that the comparison in ReadRecord depends only on
                // the day.
                record.DateTime = DateTime.Now.Date;
                record.Count = count;

                // Overwrites the whole file each time, and write errors are ignored, so a failed
                // write leaves the old count in place.
                File.WriteAllText(path, JsonConvert.SerializeObject(record));
            }
            catch (Exception )
            {
            }
        }
    }
}
