/*
 * Holds two mail bags. MailQueryItem carries the text and recipients of one message. MailQuery
 * carries the SMTP settings, senders, recipient, subject and body variants for sending it.
 */
using System.Collections.Generic;
using System.Text;

namespace Lorrerex.Solution.Claim.Core.Items
{
    public class MailQueryItem
    {
        public string Header { get; set; }
        public string Content { get; set; }
        public string RejectContent { get; set; }
        public string EmpNo { get; set; }
        public string RecipientEmpNo { get; set; }
        public string RecipientCompany { get; set; }
        public string HtmlWithoutLink { get; set; }
        /// <summary>
        /// A StringBuilder rather than a string, so the linked body can be added to in place.
        /// HtmlWithoutLink stays a plain string.
        /// </summary>
        public StringBuilder HtmlWithLink { get; set; }
    }

    public class MailQuery
    {
        public string SmtpAddr { get; set; }
        public string SmtpPort { get; set; }
        public string SmtpServer { get; set; }
        public string SmtpAuthId { get; set; }
        public string SmtpAuthPwd { get; set; }
        /// <summary>
        /// SmtpAuth and EnableSsl are nullable, which leaves an unset state besides true and false.
        /// SmtpPort is kept as text.
        /// </summary>
        public bool? SmtpAuth { get; set; }
        public bool? EnableSsl { get; set; }
        public bool EnableMailCc { get; set; }
        public string MailContentWithLink { get; set; }
        public string MailContentWithoutLink { get; set; }
        public string MailSubject { get; set; }
        public string MailSender { get; set; }
        public string MailRecipient { get; set; }
        public string ApplySender { get; set; }
        public string ApproveSender { get; set; }
        public string TransNo { get; set; }
        public List<string> MailCcList { get; set; }
        public bool IsHtmlBody { get; set; }
        public bool IsRejectedClaim { get; set; }
        /// <summary>
        /// Dynamic, so member access on it is resolved only at run time.
        /// </summary>
        public dynamic ViewBag { get; set; }
    }
}
