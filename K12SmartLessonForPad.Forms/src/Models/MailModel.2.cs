using System.Collections.Generic;
using System.Net.Mail;
using System.Text;

namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// 邮件信息
    /// </summary>
    public class MailModel
    {
        /// <summary>
        /// 邮件主题
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// 邮件内容
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// 发送者
        /// </summary>
        public string FromAddress { get; set; }

        /// <summary>
        /// 邮件附件
        /// </summary>
        public List<Attachment> Attachments = new List<Attachment>();

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <param name="fromAddress"></param>
        public MailModel(string subject, string body, string fromAddress)
        {
            this.Subject = subject;
            this.Body = body;
            this.FromAddress = fromAddress;
        }

        /// <summary>
        /// 添加附件
        /// </summary>
        /// <param name="file"></param>
        public void AddAttach(Attachment file)
        {
            // Null is accepted here. GetMail drops it when building the message.
            this.Attachments.Add(file);
        }
        
        /// <summary>
        /// 将邮件实体转换成可发送的实体
        /// </summary>
        /// <returns></returns>
        public MailMessage GetMail()
        {
            // Subject and body are both encoded as UTF-8, so non-ASCII text such as Chinese is
            // kept intact.
            MailMessage message = new MailMessage();
            message.Subject = this.Subject;
            message.SubjectEncoding = Encoding.UTF8;
            message.Body = this.Body;
            message.BodyEncoding = Encoding.UTF8;
            // MailAddress throws if FromAddress is null, empty or not a valid address. No message
            // is returned in that case.
            message.From = new MailAddress(this.FromAddress);
            // Null entries are skipped. The attachment objects are added as they are, so disposing
            // the returned message also disposes them.
            foreach (var item in this.Attachments)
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
