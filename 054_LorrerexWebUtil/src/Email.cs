/*
 * All constructors and properties fill one Parameter object, which Send() passes to
 * Send(Parameter); Send(Parameter) also accepts any other Parameter. GetMailConfigItem only reads
 * the SMTP settings into an EmailConfigItem and copies none of them into the Parameter, so a
 * caller moves them over before sending. Both database steps use Parameter.DbConn: they open it
 * from the session's DbToken only when it is closed, and close it afterwards only if they opened
 * it. Send does not throw on a sending failure: it keeps the message in ErrMsg, returns false and
 * still writes the MAILLOG row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Net.Mail;
using Lorrerex.DbUtil;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// Sends one mail through the company's SMTP server (E_SETUP2.SMTP_ADD and the System smtp_*
    /// settings of E_SETUP0) and, when asked, records the outcome in MAILLOG.
    /// </summary>
    public class Email
    {
        /// <summary>
        /// These values are copied into the MAILLOG row; ForCc stores the To string under CC_ADDR
        /// instead of TO_ADDR.
        /// </summary>
        public class LogItem
        {
            public string Action, Trans, Category, EmpNo, LeaveCode, StartDate, IP;
            public bool ForCc;
        }

        public class Parameter
        {
            public DbConnect DbConn;
            /// <summary>
            /// Logging also needs DbConn: with DbConn null, Send writes no row even when this is
            /// true.
            /// </summary>
            public bool IsSaveLog;
            public LogItem Log = new LogItem();
            /// <summary>
            /// To and CC may list several addresses split by ';' or ','. MailServerPort must parse
            /// as an integer when it is not empty; otherwise Send fails and the parse error goes to
            /// ErrMsg.
            /// </summary>
            public string MailServerIP, MailServerPort, LoginId, LoginName, LoginPwd, From, To, CC, Subject, Body;
            public bool EnableSSL, EnableAuthentication;
            /// <summary>A file to attach when not empty; MailTool is the smtp_type setting (mail goes through System.Net.Mail whatever it names).</summary>
            public string Attachment, MailTool;
            /// <summary>Attachments made in memory, sent as they are (AttachmentType MemoryStreamOnly).</summary>
            public AttachmentType AttachmentType;
            /// <summary>
            /// These are added after Attachment, and disposing the MailMessage at the end of Send
            /// disposes them too.
            /// </summary>
            public Attachment[] NetMailAttachmentList;
        }

        public enum AttachmentType { FilePath, MemoryStreamOnly }

        public class EmailConfigItem
        {
            public string MailServerIP, MailServerPort, LoginId, LoginName, Password;
            public bool EnableSSL, Authetication;
        }

        private readonly Parameter prm;
        /// <summary>
        /// Empty after a successful Send; otherwise it holds the exception message of the last
        /// failure.
        /// </summary>
        public string ErrMsg = "";

        public Email(Parameter prm)
        {
            this.prm = prm;
        }

        /// <summary>For Send(Parameter), or Send() after the properties below are set.</summary>
        public Email() : this(new Parameter()) { }

        public string From { get { return prm.From; } set { prm.From = value; } }
        public string To { get { return prm.To; } set { prm.To = value; } }
        public string Cc { get { return prm.CC; } set { prm.CC = value; } }
        public string Subject { get { return prm.Subject; } set { prm.Subject = value; } }
        public string Body { get { return prm.Body; } set { prm.Body = value; } }
        public string MailServerIP { get { return prm.MailServerIP; } set { prm.MailServerIP = value; } }
        public string MailServerPort { get { return prm.MailServerPort; } set { prm.MailServerPort = value; } }
        public bool SSL { get { return prm.EnableSSL; } set { prm.EnableSSL = value; } }
        public bool Authentication { get { return prm.EnableAuthentication; } set { prm.EnableAuthentication = value; } }
        public string LoginId { get { return prm.LoginId; } set { prm.LoginId = value; } }
        public string Password { get { return prm.LoginPwd; } set { prm.LoginPwd = value; } }

        /// <summary>
        /// This overload takes To before From, the reverse of the overload below; EnableSSL stays
        /// false and LoginName stays null.
        /// </summary>
        public Email(string sMailServerIP, string sPort, string sTo, string sFrom, string sCc, string sSubject, string sBody, bool bAuthentication, string sLoginId, string sPassword)
            : this(new Parameter { MailServerIP = sMailServerIP, MailServerPort = sPort, To = sTo, From = sFrom, CC = sCc, Subject = sSubject, Body = sBody, EnableAuthentication = bAuthentication, LoginId = sLoginId, LoginPwd = sPassword })
        {
        }

        /// <summary>sAuth is the smtp_auth setting: "1" or "2" turns authentication on.</summary>
        public Email(string sMailServerIP, string sPort, bool bSSL, string sFrom, string sTo, string sCc, string sSubject, string sBody, string sAuth, string sLoginId, string sLoginName, string sPassword)
            : this(new Parameter { MailServerIP = sMailServerIP, MailServerPort = sPort, EnableSSL = bSSL, From = sFrom, To = sTo, CC = sCc, Subject = sSubject, Body = sBody, EnableAuthentication = sAuth == "1" || sAuth == "2", LoginId = sLoginId, LoginName = sLoginName, LoginPwd = sPassword })
        {
        }

        /// <summary>
        /// Opens the caller's DbConnect from the session's DbToken when it comes unopened (the leave engine hands over
        /// its own, which it never opens); true when opened here, to be closed again.
        /// </summary>
        private static bool Open(DbConnect db)
        {
            // For a null connection or one that is already open, nothing is opened here, so the
            // result is false and the caller must not close it.
            if (db == null || db.dbConn != null && db.dbConn.State == ConnectionState.Open) return false;
            // Without an HTTP context, a session or a DbToken, the token is null and the
            // connection stays closed.
            var token = System.Web.HttpContext.Current?.Session?["DbToken"] as DbToken;
            return token != null && db.OpenConnection(token);
        }

        /// <summary>
        /// Each setting is trimmed. smtp_auth turns Authetication on for '1' or '2', so ' 2 ' gives
        /// true and '0' gives false; smtp_ssl is true only for '1'.
        /// </summary>
        public EmailConfigItem GetMailConfigItem()
        {
            var item = new EmailConfigItem();
            bool opened = Open(prm.DbConn);
            DataTable dt = new DataTable();
            // Only the first E_SETUP2 row is read; with no row, or a failed query, MailServerIP
            // stays null.
            if (prm.DbConn.OpenTable("select SMTP_ADD from E_SETUP2", ref dt) && dt.Rows.Count > 0)
                item.MailServerIP = dt.Rows[0]["SMTP_ADD"].ToString().Trim();
            dt = new DataTable();
            // Unknown PARAM names are skipped, and a name listed twice keeps the value of its last
            // row.
            if (prm.DbConn.OpenTable("select PARAM, VALUE from E_SETUP0 where CATEGORY='System'", ref dt))
                foreach (DataRow dr in dt.Rows)
                {
                    string value = dr["VALUE"].ToString().Trim();
                    switch (dr["PARAM"].ToString().Trim())
                    {
                        case "smtp_port": item.MailServerPort = value; break;
                        case "smtp_ssl": item.EnableSSL = value == "1"; break;
                        case "smtp_auth": item.Authetication = value == "1" || value == "2"; break;
                        case "smtp_auth_id": item.LoginId = value; break;
                        case "smtp_auth_name": item.LoginName = value; break;
                        case "smtp_auth_pwd": item.Password = value; break;
                    }
                }
            if (opened) prm.DbConn.CloseConnection();
            return item;
        }

        public bool Send()
        {
            return Send(prm);
        }

        public bool Send(Parameter p)
        {
            ErrMsg = "";
            try
            {
                // The using blocks dispose the message and the client even when sending throws,
                // and the body is always sent as HTML. An empty or malformed From throws in
                // MailAddress, and the message ends up in ErrMsg.
                using (var mail = new MailMessage { From = new MailAddress(p.From), Subject = p.Subject, Body = p.Body, IsBodyHtml = true })
                // Without a server or port, mono's SmtpClient takes web.config's mailSettings network host and port (else 25).
                using (var smtp = new SmtpClient(p.MailServerIP, string.IsNullOrEmpty(p.MailServerPort) ? 0 : Convert.ToInt32(p.MailServerPort)) { EnableSsl = p.EnableSSL })
                {
                    foreach (string to in p.To.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)) mail.To.Add(to.Trim());
                    foreach (string cc in (p.CC ?? "").Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)) mail.CC.Add(cc.Trim());
                    if (!string.IsNullOrEmpty(p.Attachment)) mail.Attachments.Add(new Attachment(p.Attachment));
                    foreach (Attachment a in p.NetMailAttachmentList ?? new Attachment[0]) mail.Attachments.Add(a);
                    if (p.EnableAuthentication) smtp.Credentials = new NetworkCredential(p.LoginId, p.LoginPwd);
                    // mono's SmtpClient does not take a pickup folder from web.config's mailSettings: set it from them.
                    var cfg = System.Configuration.ConfigurationManager.GetSection("system.net/mailSettings/smtp") as System.Net.Configuration.SmtpSection;
                    // Only a pickup-directory setting is copied; for network delivery, the host
                    // and port given to the constructor stand.
                    if (cfg != null && cfg.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
                    {
                        smtp.DeliveryMethod = cfg.DeliveryMethod;
                        smtp.PickupDirectoryLocation = cfg.SpecifiedPickupDirectory.PickupDirectoryLocation;
                    }
                    smtp.Send(mail);
                }
            }
            catch (Exception ex)
            {
                // The exception is caught rather than rethrown, so the log below still records the
                // failure.
                ErrMsg = ex.Message;
            }
            // This step runs after success and failure alike; an exception raised while logging is
            // not caught and reaches the caller.
            if (p.IsSaveLog && p.DbConn != null)
            {
                bool opened = Open(p.DbConn);
                // CTYPE follows ErrMsg. THEDATE is yyyy-MM-dd and THETIME is the server culture's
                // short time, both taken when the row is written.
                var values = new Dictionary<string, object>
                {
                    { "CATEGORY", p.Log.Category }, { "CTYPE", ErrMsg == "" ? "Success" : "Failed" },
                    { "THEDATE", DateTime.Now.ToString("yyyy-MM-dd") }, { "THETIME", DateTime.Now.ToShortTimeString() },
                    { "EMP_NO", p.Log.EmpNo }, { "LEAVE_CODE", p.Log.LeaveCode }, { "START_DATE", p.Log.StartDate },
                    { "FROM_ADDR", p.From }, { p.Log.ForCc ? "CC_ADDR" : "TO_ADDR", p.To }, { "THEACTION", p.Log.Action },
                    { "TRANS", p.Log.Trans }, { "IP", p.Log.IP }, { "ERRORMSG", ErrMsg }
                };
                p.DbConn.ExecuteNonQuery(p.DbConn.PrepareInsertStatement("MAILLOG", values, false), false, values);
                if (opened) p.DbConn.CloseConnection();
            }
            return ErrMsg == "";
        }
    }
}
