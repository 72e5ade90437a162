using System.Collections.Generic;
using System.Net.Mail;
using System.Text;

namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// Holds the subject, body, sender and attachments until GetMail builds the MailMessage.
    /// </summary>
    public class MailModel
    {
        /// <summary>
        /// 邮件主题
        /// </summary>
        public string Subject { get; set; }
        /// <summary>
        /// 邮件文本
        /// </summary>
        public string Body { get; set; }
        /// <summary>
        /// 附件
        /// </summary>
        public List<Attachment> Attachments = new List<Attachment>();
        /// <summary>
        /// 发件人
        /// </summary>
        public string FromAddress { get; set; }

        /// <summary>
        /// 邮件类
        /// </summary>
        /// <param name="subject">邮件主题</param>
        /// <param name="body">邮件体</param>
        /// <param name="fromAddress">发件人</param>
        public MailModel(string subject, string body, string fromAddress)
        {
            this.Subject = subject;
            this.Body = body;
            this.FromAddress = fromAddress;
        }

        /// <summary>
        /// 增加附件
        /// </summary>
        /// <param name="file"></param>
        public void AddAttach(Attachment file)
        {
            // Null is accepted here, and GetMail skips it.
            Attachments.Add(file);
        }
        /// <summary>
        /// 获得邮件
        /// </summary>
        /// <returns></returns>
        public MailMessage GetMail()
        {
            // Disposing the returned message also disposes the attachments held in Attachments, so
            // they cannot go into a second message afterwards.
            var message = new MailMessage();

            message.Subject = this.Subject;
            // UTF-8 keeps non-ASCII subject and body text intact.
            message.SubjectEncoding = System.Text.Encoding.UTF8;
            message.Body = this.Body;
            message.BodyEncoding = System.Text.Encoding.UTF8;
            // This throws if FromAddress is null, empty or not a valid address.
            message.From = new MailAddress(this.FromAddress);

            foreach (var item in Attachments)
            {
                if (item != null)
                {
                    message.Attachments.Add(item);
                }
            }

            return message;
        }


    }






}
