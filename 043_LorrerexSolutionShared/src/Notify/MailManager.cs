/*
 * Sends a MailItem and records the outcome in the mail log. Send renders the template first when
 * the item is HTTP-based and has a ViewBag, then either sends at once or hands the item to a
 * background delegate that retries. Each attempt goes through SendByUtil, which reloads the SMTP
 * settings from the System parameter token and delegates to MailUtil. Message holds the latest
 * error text; sending, rendering and logging all write to it, and logging reads it as the failure
 * reason.
 */
using System;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Notify
{
    public class MailManager
    {
        private delegate void AsyncCaller(MailItem itm);

        public CredentialToken Credential { get; set; }

        public string Message { get; set; }

        public MailManager(CredentialToken credential)
        {
            Credential = credential;
        }

        public bool Send(MailItem itm)
        {
            if (itm.NonHttp == false && itm.ViewBag != null)
                itm = RenderTemplate(itm);

            // ExportFile forces the synchronous path even when Async is set. The background path
            // returns true as soon as the work is queued, so the result says nothing about
            // delivery; the outcome reaches only the mail log.
            if (itm.Async == true && itm.ExportFile == false)
            {
                AsyncCaller worker = new AsyncCaller(AsyncSend);
                AsyncCallback callback = new AsyncCallback(AsyncCallback);
                worker.BeginInvoke(itm, callback,null);
                return true;
            }
            else
            {
                var status = SendByUtil(itm);

                // LogResent picks the log write: a resend record keyed by Id instead of a new
                // sent-mail row.
                if (itm.LogResent)
                    LogResentMail(itm, status);
                else
                    LogSentMail(itm, status);

                return status;
            }
        }

        public bool SendByUtil(MailItem itm)
        {
            var status = true; 

            try
            {
                var handler = new ParamHandler(Credential);
                // SMTP settings are read on every call, so a change to the System parameters
                // applies to the next send.
                var p = new ParamParam { Field = ParamParam.Fields.Token, Query = { Module = "System" } };

                var dt = handler.Get(p);
                var token = dt.ToToken<SignInToken>();

                itm.ServerIp = token.SmtpServer;
                itm.ServerPort = token.SmtpPort;
                // These flags are on only for the exact string "1"; any other value, including
                // null, turns them off.
                itm.EnableSsl = token.Smtpssl == "1";
                itm.EnableAuthenticate = token.SmtpAuth == "1";
                itm.AuthId = token.SmtpAuthId;
                itm.AuthName = token.SmtpAuthName;
                itm.AuthPassword = token.SmtpAuthPwd;
                itm.Method = token.SmtpType;
                itm.ReturnPath = token.SmtpReturnPath;
                itm.ClientId = token.SmtpClientId;
                itm.TenantId = token.SmtpTenantId;
                itm.ClientSecret = token.SmtpClientSecret;

                if (String.IsNullOrEmpty(itm.LoginId))
                    itm.LoginId = Credential.LoginId;

                if (String.IsNullOrEmpty(itm.EmpNo))
                    itm.EmpNo = Credential.EmpNo;

                var u = new MailUtil();
                status = u.Send(itm);

                Message = u.Message;
            }
            catch (Exception ex)
            {
                // Any failure, including loading the settings, returns false and keeps the full
                // exception text in Message for the log entry.
                status = false;
                Message = ex.ToString();
            }

            return status;
        }

        public MailItem RenderTemplate(MailItem itm)
        {
            try
            {
                var assembly = System.Reflection.Assembly.Load("Lorrerex.Solution.Web.Misc");
                var type = assembly.GetType("Lorrerex.Solution.Web.Misc.Notify.Sender");
                var obj = Activator.CreateInstance(type, new object[] { Credential });
                var method = type.GetMethod("RenderTemplate");
                itm = (MailItem)method.Invoke(obj, new object[] { itm });
            }
            catch (Exception ex)
            {
                // Reflection wraps errors from the invoked method, so the inner exception's
                // message is kept; the item is returned unrendered and sending still goes ahead.
                Message = (ex.InnerException ?? ex).Message;
            }

            return itm;
        }

        private void AsyncSend(MailItem itm)
        {
            var retry = itm.AsyncRetry;
            var duration = itm.AsyncDuration * 1000;
            var round = 0;
            bool status;

            do
            {
                // With defaults, attempt 1 runs at once, attempts 2 and 3 follow 5 s pauses, and
                // the loop stops at the first success; an AsyncRetry of 0 or less still makes one
                // attempt because the check comes after the send.
                if (round > 0)
                    System.Threading.Thread.Sleep(duration);

                round++;
                status = SendByUtil(itm);
            } while (status == false && round < retry);

            if (itm.LogResent)
                LogResentMail(itm, status);
            else
                LogSentMail(itm, status);
        }

        private void AsyncCallback(IAsyncResult ar)
        {
            try {
                var r = (System.Runtime.Remoting.Messaging.AsyncResult)ar;
                var w = (AsyncCaller)r.AsyncDelegate;

                // EndInvoke completes the asynchronous call and rethrows anything the worker
                // threw; such an exception is discarded here.
                w.EndInvoke(ar);
            } catch (Exception) {
            }
        }

        private void LogSentMail(MailItem itm, bool sent)
        {
            if (itm.EnableLogging)
            {
                // Time is cut to whole seconds; Msg stays empty on success and otherwise takes the
                // error text left in Message by the send.
                var log = new MailLogEntity
                {
                    Date = DateTime.Now.ToDate(),
                    Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second),
                    Status = sent ? "Success" : "Fail",
                    Msg = sent ? string.Empty : Message,
                    Module = Credential.Module,
                    LoginId = Credential.LoginId,
                    EmpNo = Credential.EmpNo,
                    LinkId = itm.RecordId,
                    Key1 = itm.Key1,
                    Key2 = itm.Key2,
                    Key3 = itm.Key3,
                    Subject = itm.Subject,
                    Body = itm.Body,
                    From = itm.From,
                    To = itm.To,
                    Cc = itm.Cc,
                    Bcc = itm.Bcc,
                    Type = itm.Type,
                    Action = itm.Action,
                    Location = itm.Location,
                    Ip = Credential.Ip,
                    Url = itm.Url,
                    ImageContent = itm.ImageContent,
                    ImageId = itm.ImageContentId
                };

                try
                {
                    var handler = new MailLogHandler(Credential);
                    handler.Insert(log);
                }
                catch (Exception ex)
                {
                    // A failed log write is appended to Message after an HTML line break and not
                    // rethrown, so the send status stands.
                    Message = Message + "<br> " + ex.ToString().Trim();
                }
            }
        }

        private void LogResentMail(MailItem itm, bool sent)
        {
            if (itm.EnableLogging) {
                // Only the resend fields are written; a null Id inserts a new row, otherwise the
                // existing log row with that Id is updated.
                var log = new MailLogEntity
                {
                    Id = itm.Id,
                    ResentStatus = sent ? "Success" : "Fail",
                    ResentDateTime = DateTime.Now,
                    Msg = sent ? string.Empty : Message,
                    Url = itm.Url
                };

                try {
                    var handler = new MailLogHandler(Credential);
                    if (!log.Id.HasValue)
                        handler.Insert(log);
                    else
                        handler.Update(log);
                }
                catch (Exception ex) {
                    Message = Message + "<br> " + ex.ToString().Trim();
                }
            }
        }
    }
}
