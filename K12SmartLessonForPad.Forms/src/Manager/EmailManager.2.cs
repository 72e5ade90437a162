/*
 * Packs the application's Logs folder and emails it as an attachment through a fixed SMTP host,
 * recording how many sends succeeded today. SendErrorLog copies Logs into a scratch folder,
 * compresses it into a file next to the executable, removes the scratch folder, and builds a
 * subject and body from the cached teacher data. SendEmail sends the mail, deletes the compressed
 * file, then raises the daily counter kept as JSON in the Record folder through ReadRecord and
 * WriteRecord. Failures end in a false result rather than an exception.
 */
using K12SmartLessonForPad.Forms.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using K12SmartLessonForPad.Data.Dto.DataCache;
using Newtonsoft.Json;

namespace K12SmartLessonForPad.Forms.Manager
{
    public class EmailManager : BasePageManager
    {
        private const string EmailHost = "smtp.qq.com";

        private const string ZipFilename = "Logs.rar";
        private const string LogDirectoryName = "Logs";
        private const string CopyDirectoryName = "CopyLogs";
        private const string SendCountRecordFileName = "EmailSend";
        private const string RecordDirName = "Record";


        /// <summary>
        /// Created on first access to Instance and reused afterwards.
        /// </summary>
        private static EmailManager _instance;
        public static EmailManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EmailManager();
                }
                return _instance;
            }
        }

        public bool SendErrorLog()
        {
            try
            {
                string logDirectory = Path.Combine(System.Windows.Forms.Application.StartupPath, LogDirectoryName);
                string copyLogDirectory = Path.Combine(System.Windows.Forms.Application.StartupPath, CopyDirectoryName);
                // Deleting the scratch folder before and after the run means the archive holds
                // only files copied in this run.
                DeleteDir(copyLogDirectory);
                Directory.CreateDirectory(copyLogDirectory);//创建副本文件夹
                Copy(copyLogDirectory, logDirectory);//复制到副本Logs
                //将副本文件夹压缩
                string zipFile = Path.Combine(System.Windows.Forms.Application.StartupPath, ZipFilename);
                ZipHelper.ZipFile(copyLogDirectory, zipFile);
                DeleteDir(copyLogDirectory);//删除副本

                string title = "问题日志";
                string content = "PC端未登陆";
                // Without a cached teacher name, the fixed "not logged in" subject and body are
                // sent; otherwise both carry the class, teacher, teacher id and school code.
                if (!string.IsNullOrWhiteSpace(CacheDataFactory.TeacherName))
                {
                    title = CacheDataFactory.ClassName + "-" + CacheDataFactory.TeacherName + "的问题日志";
                    content = "教师Kid:" + CacheDataFactory.TeacherKid + ",教师名:" + CacheDataFactory.TeacherName + ",学校编号:" + CacheDataFactory.SchoolCode;
                }

                return SendEmail("error-logs@mail.example", title, content,
                   zipFile, "error-logs@mail.example", "YOUR_SMTP_PASSWORD");
            }
            catch (Exception ex)
            {
                // Errors from copying, compressing or building the mail are logged here and
                // reported as false.
                LoggerManager.LogInstance.Error(GetType().Name + ":SendErrorLog", ex);
                return false;
            }
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="address">收件人地址</param>
        /// <param name="subject">邮件标题</param>
        /// <param name="body">邮件内容</param>
        /// <param name="attachFileName">附件（文件所在路径）</param>
        /// <param name="username">发件人的邮件帐号</param>
        /// <param name="password">发件人的邮件密码</param>
        /// <returns></returns>
        private bool SendEmail(string address, string subject, string body, string attachFileName, string username, string password)
        {
            try
            {
                //创建邮件发送者、接受者、内容（起始地和目标地）
                MailAddress from = new MailAddress(address, "错误日志");
                // The same address is used as both sender and recipient.
                MailAddress to = new MailAddress(address, "");

                MailMessage msg = new MailMessage();
                msg.From = from;
                msg.To.Add(to);
                msg.Subject = subject;
                msg.Body = body;

                //创建邮件中的附件
                if (!string.IsNullOrWhiteSpace(attachFileName))
                {
                    Attachment att = new Attachment(attachFileName);//实例化附件类Attachment，把文件的位置加载进来
                    att.Name = Path.GetFileName(attachFileName);//邮件中显示出来的名字
                    msg.Attachments.Add(att);//添加附件
                }

                var smtp = new SmtpClient
                {
                    DeliveryMethod = SmtpDeliveryMethod.Network, //指定电子邮件发送方式
                    Host = EmailHost, //指定SMTP服务器
                    UseDefaultCredentials = false,
                    Credentials = new NetworkCredential(username, password),//用户名和密码
                    EnableSsl = true
                };
                smtp.Send(msg);//发送

                try
                {
                    // The attachments are disposed first so the archive file is released before it
                    // is deleted. Failures here are swallowed, so a mail that was sent still
                    // counts as a success.
                    foreach (Attachment attachment in msg.Attachments)
                    {
                        attachment.Dispose();
                    }
                    File.Delete(attachFileName);
                }
                catch (Exception)
                {

                }

                // Reached only after Send returns, so the counter counts sends the server
                // accepted, not attempts.
                int count = ReadRecord();
                WriteRecord(count + 1);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Breadth-first copy: lstDir works as a queue of source folders, and each is mapped to the
        /// destination by replacing the source prefix, so Logs\sub becomes CopyLogs\sub. Existing
        /// target files are skipped and per-file copy errors are ignored, so the result is always
        /// true.
        /// </summary>
        private bool Copy(string fml_sDst, string fml_sSrc)
        {
            List<string> lstDir = new List<string> { fml_sSrc };

            while (lstDir.Count != 0)
            {
                string dir = lstDir[0].Replace(fml_sSrc, fml_sDst);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                var files = new List<string>(Directory.EnumerateFiles(lstDir[0]));
                foreach (string file in files)
                {
                    var fileInfo = new FileInfo(file);
                    string targetFileName = dir + @"\" + fileInfo.Name;

                    try
                    {
                        if (!File.Exists(targetFileName))
                        {
                            File.Copy(file, targetFileName);
                        }
                        else
                        {
                            Console.WriteLine("文件 {0} 已存在，跳过拷贝。", targetFileName);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                var dirs = new List<string>(Directory.EnumerateDirectories(lstDir[0]));
                lstDir.AddRange(dirs);
                lstDir.RemoveAt(0);
            }

            return true;
        }

        /// <summary>
        /// A missing folder and any delete error are both ignored.
        /// </summary>
        private void DeleteDir(string dir)
        {
            try
            {
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns today's send count. It returns 0 when the file is missing, when its date is
        /// another day, or when reading or parsing fails. A record for today with Count 2 returns
        /// 2, so SendEmail writes 3; a record from an earlier day returns 0, so SendEmail writes 1.
        /// </summary>
        public int ReadRecord()
        {
            try
            {

                string recordDirPath = Path.Combine(System.Windows.Forms.Application.StartupPath, RecordDirName);
                if (!Directory.Exists(recordDirPath))
                {
                    Directory.CreateDirectory(recordDirPath);
                }
                string path = Path.Combine(recordDirPath, SendCountRecordFileName);
                if (!File.Exists(path))
                {
                    return 0;
                }

                var data = File.ReadAllText(path);
                var record = JsonConvert.DeserializeObject<RecordModel>(data);
                if (record.DateTime.Date == DateTime.Now.Date)
                {
                    return record.Count;
                }

                return 0;
            }
            catch (Exception)
            { }
            return 0;
        }

        /// <summary>
        /// Overwrites the record with today's date (time part zero) and the given count; write
        /// errors are ignored.
        /// </summary>
        private void WriteRecord(int count)
        {
            try
            {
                string recordDirPath = Path.Combine(System.Windows.Forms.Application.StartupPath, RecordDirName);
                if (!Directory.Exists(recordDirPath))
                {
                    Directory.CreateDirectory(recordDirPath);
                }
                string path = Path.Combine(recordDirPath, SendCountRecordFileName);

                var model = new RecordModel();
                model.DateTime = DateTime.Now.Date;
                model.Count = count;
                var jsonText = JsonConvert.SerializeObject(model);
                File.WriteAllText(path, jsonText);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// JSON shape of the Record file that ReadRecord reads and WriteRecord writes.
        /// </summary>
        internal class RecordModel
        {
            public DateTime DateTime { get; set; }

            public int Count { get; set; }
        }
    }
}
