/*
 * Holds SMTP settings and message content, and sends one message per comma-separated receiver,
 * recording each non-empty attempt through EmailTrackerAdapter. The first receiver entry gets the
 * body with the link and the rest get the body without it. For a rejected claim, a configuration
 * flag picks one body for every receiver. A failure is written to EmailLog and turns the result
 * false, but later receivers are still tried.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim.Business
{
    public class EmailStructure
    {
        public string SmtpAddr { get; set; }
        public bool SmtpAuth { get; set; }
        public bool EnableSsl { get; set; }
        public string SmtpPort { get; set; }
        public string SmtpAuthId { get; set; }
        public string SmtpAuthPwd { get; set; }
        public Boolean EnabledEmailCc { get; set; }
        public string EmailContentWithLink { get; set; }
        public string EmailContentWithoutLink { get; set; }
        public string EmailSubject { get; set; }
        public string EmailSender { get; set; }
        public string EmailReceiver { get; set; }
        public String SmtpServer { get; set; }
        public string ApplySender { get; set; }
        public string ApproveSender { get; set; }
        public List<string> EmailCcList { get; set; }
        public string TransNo { get; set; }
        public bool IsHtmlBody { get; set; }
        public bool IsRejectedClaim { get; set; }

        /// <summary>
        /// Returns true only if every non-empty receiver's send succeeded without an exception.
        /// </summary>
        public bool SendEmail(ref DbConnect dbConn)
        {
            Helper.LogPageEvent("SendEmail");
            bool bReturn = true;
            string[] tmpEmails = EmailReceiver.Split(',');

            // Email With Link only sent to first recipient
            // while the rest email content without link
            int nMatchReceiver = 0;

            foreach (string tmpEmail in tmpEmails)
            {
                bool bIsSent = false;
                Email email = new Email();
                try
                {
                    string sNewEmailBodyContent;
                    
                    // Read from configuration keyed by SmtpServer, once for each receiver.
                    bool EnabledEmailLinkForReject = ConfigHelper.GetEnabledEmailLinkForReject(SmtpServer);
                    sNewEmailBodyContent = nMatchReceiver == 0 ? EmailContentWithLink : EmailContentWithoutLink;
                    if (IsRejectedClaim) {
                        if (EnabledEmailLinkForReject)
                                sNewEmailBodyContent = EmailContentWithLink;
                        else
                            sNewEmailBodyContent = EmailContentWithoutLink;
                    }

                    if (!string.IsNullOrEmpty(tmpEmail))
                    {
                        
                        email.From = EmailSender;
                        email.To = tmpEmail;
                        email.Subject = EmailSubject;
                        email.Body = sNewEmailBodyContent;
                        email.MailServerIP = SmtpAddr;
                        email.Authentication = SmtpAuth;
                        email.SSL = EnableSsl;
                        email.MailServerPort = SmtpPort;
                        if (SmtpAuth)
                        {
                            email.LoginId = SmtpAuthId;
                            email.Password = SmtpAuthPwd;
                        }

                        // Joins the list with ";", adds a trailing ";" and collapses ";;". For
                        // ["a","b;"], "a;b;" becomes "a;b;;" and then "a;b;". Every message gets
                        // the same Cc.
                        if (EnabledEmailCc && EmailCcList != null && EmailCcList.Count > 0)
                        {
                            email.Cc = string.Join(";", EmailCcList.ToArray());
                            email.Cc += ";";
                            email.Cc = email.Cc.Replace(";;", ";");
                        }


                        if (!email.Send())
                        {
                            EmailLog.Log(string.Format("Error found in process: {0}", email.ErrMsg));
                            bReturn = false;
                        }
                        else {
                            bIsSent = true;
                        }
                    }
                    nMatchReceiver++;
                }
                catch (Exception ex)
                {
                    EmailLog.Log(string.Format("Exception caught in process: {0}", ex));
                    bReturn = false;
                    // Advanced here too, so an exception does not leave the next receiver in the
                    // first-receiver slot.
                    nMatchReceiver++;
                }

                // The record is inserted whether or not the send worked, with bIsSent as the
                // outcome. Body and Cc may still be unset if an exception came before they were
                // assigned.
                if (!string.IsNullOrEmpty(tmpEmail)) // Log history only if email is not empty //
                {
                    EmailTrackerAdapter emailTrackerAdapter = new EmailTrackerAdapter();
                    emailTrackerAdapter.InsertEmail(ref dbConn, EnabledEmailCc, EmailSender, tmpEmail, EmailSubject, email.Body, TransNo, bIsSent, email.Cc);
                }
            }

            Helper.LogPageEvent("SendEmail Done");

            return bReturn;
        }
    }
}
