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
        public class LogItem
        {
            public string Action, Trans, Category, EmpNo, LeaveCode, StartDate, IP;
            public bool ForCc;
        }

        public class Parameter
        {
            public DbConnect DbConn;
            public bool IsSaveLog;
            public LogItem Log = new LogItem();
            public string MailServerIP, MailServerPort, LoginId, LoginName, LoginPwd, From, To, Subject, Body;
            public bool EnableSSL, EnableAuthentication;
        }

        public class EmailConfigItem
        {
            public string MailServerIP, MailServerPort, LoginId, LoginName, Password;
            public bool EnableSSL, Authetication;
        }

        private readonly Parameter prm;
        public string ErrMsg = "";

        public Email(Parameter prm)
        {
            this.prm = prm;
        }

        public EmailConfigItem GetMailConfigItem()
        {
            var item = new EmailConfigItem();
            DataTable dt = new DataTable();
            if (prm.DbConn.OpenTable("select SMTP_ADD from E_SETUP2", ref dt) && dt.Rows.Count > 0)
                item.MailServerIP = dt.Rows[0]["SMTP_ADD"].ToString().Trim();
            dt = new DataTable();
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
            return item;
        }

        public bool Send(Parameter p)
        {
            ErrMsg = "";
            try
            {
                using (var mail = new MailMessage { From = new MailAddress(p.From), Subject = p.Subject, Body = p.Body, IsBodyHtml = true })
                using (var smtp = new SmtpClient(p.MailServerIP, string.IsNullOrEmpty(p.MailServerPort) ? 25 : Convert.ToInt32(p.MailServerPort)) { EnableSsl = p.EnableSSL })
                {
                    foreach (string to in p.To.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)) mail.To.Add(to.Trim());
                    if (p.EnableAuthentication) smtp.Credentials = new NetworkCredential(p.LoginId, p.LoginPwd);
                    smtp.Send(mail);
                }
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
            }
            if (p.IsSaveLog && p.DbConn != null)
            {
                var values = new Dictionary<string, object>
                {
                    { "CATEGORY", p.Log.Category }, { "CTYPE", ErrMsg == "" ? "Success" : "Failed" },
                    { "THEDATE", DateTime.Now.ToString("yyyy-MM-dd") }, { "THETIME", DateTime.Now.ToShortTimeString() },
                    { "EMP_NO", p.Log.EmpNo }, { "LEAVE_CODE", p.Log.LeaveCode }, { "START_DATE", p.Log.StartDate },
                    { "FROM_ADDR", p.From }, { p.Log.ForCc ? "CC_ADDR" : "TO_ADDR", p.To }, { "THEACTION", p.Log.Action },
                    { "TRANS", p.Log.Trans }, { "IP", p.Log.IP }, { "ERRORMSG", ErrMsg }
                };
                p.DbConn.ExecuteNonQuery(p.DbConn.PrepareInsertStatement("MAILLOG", values, false), false, values);
            }
            return ErrMsg == "";
        }
    }
}
