/*
 * Builds and sends templated e-mail. Every Send overload passes its arguments, with nulls for what
 * it lacks, to the eight-argument Send. That method can look up a mail configuration by type, lets
 * explicit arguments override it, renders the body through the shared Render and hands the item to
 * Service.Instance. SMTP settings are read once per Sender from the System module parameters and
 * cached in one MailUtil.Item, so addresses and subject set by one call stay on it for the next
 * unless overwritten. SendMail and RenderTemplate work from a MailItem instead, rendering its
 * template only when it has no body.
 */
using Microsoft.CSharp.RuntimeBinder;
using System.Web;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.Web.Misc.Notify
{
    public class Sender
    {
        /// <summary>
        /// Renderer whose ViewBag and Model are replaced by Bind before each render; the public
        /// ViewBag starts out as this renderer's ViewBag.
        /// </summary>
        private readonly Render _render = new Render();

        private readonly CredentialToken _credential;

        #region "Properties"

        // create property ViewBag
        public dynamic ViewBag { get; set; }

        /// <summary>
        /// Holds the service message from the last SendMail; the Send overloads don't set it.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Read from the current request's session; Send reads it only when a type is given, and
        /// then throws if no SignInToken is stored there.
        /// </summary>
        protected SignInToken SignInToken => HttpContext.Current.Session["SignInToken"] as SignInToken;

        /// <summary>
        /// Cache for Mail; it is built on first access and reused for every later send on this
        /// Sender.
        /// </summary>
        private MailUtil.Item _mail;

        protected MailUtil.Item Mail
        {
            get
            {
                if (_mail != null) return _mail;

                // Loads the System module's settings with the credential given to the constructor,
                // which is null for the parameterless one.
                var handler = new ParamHandler(_credential);
                var queries = new ParamParam { Field = ParamParam.Fields.ModuleData, Query = { Module = "System" } };
                var dt = handler.Get(queries);

                var item = dt.ToToken<SignInToken>();

                // SSL and authentication are on only for the exact string "1"; "0", empty or null
                // turn them off. From, To, Cc, Subject and Body are left for the send methods to
                // set.
                _mail = new MailUtil.Item
                {
                    ServerIp = item.SmtpServer,
                    ServerPort = item.SmtpPort,
                    EnableSsl = item.Smtpssl == "1",
                    EnableAuthenticate = item.SmtpAuth == "1",
                    AuthId = item.SmtpAuthId,
                    AuthName = item.SmtpAuthName,
                    AuthPassword = item.SmtpAuthPwd,
                    ClientId = item.SmtpClientId,
                    TenantId = item.SmtpTenantId,
                    ClientSecret = item.SmtpClientSecret
                };

                return _mail;
            }
        }

        #endregion

        public Sender()
        {
            // The public ViewBag is the renderer's own, so values callers add before Send reach
            // the template when no viewBag is passed.
            ViewBag = _render.ViewBag;
        }

        public Sender(CredentialToken credential)
        {
            ViewBag = _render.ViewBag;
            _credential = credential;
        }

        /// <summary>
        /// Points the renderer at this call's data; the public ViewBag property keeps its old
        /// object.
        /// </summary>
        public void Bind(dynamic viewBag, IEnumerable<BaseEntity> model)
        {
            _render.ViewBag = viewBag;
            _render.Model = model;
        }

        #region "send type"

        public void Send(string type)
        {
            // Seven arguments reach the overload taking viewBag and model, here both null, which
            // then forwards to the full Send with a null template.
            Send(type, null, null, null, null, null, null);
        }

        public void Send(string type, string to)
        {
            Send(type, null, to, null, null, null, null);
        }

        public void Send(string type, string to, IEnumerable<BaseEntity> model)
        {
            Send(type, null, to, null, null, null, null, model);
        }

        public void Send(string type, string to, dynamic viewBag, IEnumerable<BaseEntity> model)
        {
            Send(type, null, to, null, null, null, viewBag, model);
        }

        #endregion

        public void Send(string type, string to, string subject)
        {
            Send(type, null, to, null, subject, null, null);
        }

        public void Send(string type, string to, string subject, dynamic viewBag, IEnumerable<BaseEntity> model)
        {
            Send(type, null, to, null, subject, null, viewBag, model);
        }

        public void Send(dynamic type, string from, string to, string subject)
        {
            // Because type is dynamic, this call binds at run time; the trailing nulls are cc and
            // template.
            Send(type, from, to, null, subject, null);
        }

        public void Send(dynamic type, string from, string to, string subject, dynamic viewBag, IEnumerable<BaseEntity> model)
        {
            Send(type, from, to, null, subject, null, viewBag, model);
        }

        public void Send(dynamic type, string from, string to, string cc, string subject)
        {
            Send(type, from, to, cc, subject, null);
        }

        public void Send(dynamic type, string from, string to, string cc, string subject, dynamic viewBag, IEnumerable<BaseEntity> model)
        {
            Send(type, from, to, cc, subject, null, viewBag, model);
        }

        public void Send(string from, string to, string subject, string template)
        {
            Send(from, to, null, subject, template);
        }

        public void Send(string from, string to, string subject, string template, dynamic viewBag, IEnumerable<BaseEntity> model)
        {
            // A null type skips the configuration lookup, so the template must come from this
            // argument.
            Send(null, from, to, null, subject, template, viewBag, model);
        }

        public void Send(string from, string to, string cc, string subject, string template)
        {
            Send(null, from, to, cc, subject, template);
        }

        public void Send(dynamic type, string from, string to, string cc, string subject, string template)
        {
            Send(type, from, to, cc, subject, template, null, null);
        }

        public void Send(dynamic type, string from, string to, string cc, string subject, string template, dynamic viewBag, IEnumerable<BaseEntity> model)
        {
            // Only a type triggers the lookup; without one, From, Cc and Subject come from the
            // arguments or stay from an earlier call.
            if (type != null)
            {
                var handler = new MailConfigHandler(_credential);

                // Matches an active configuration by its value and the signed-in user's module.
                var param = new MailConfigParam()
                {
                    Query =
                    {
                        Value = type,
                        Module = SignInToken.Module,
                        Active = "1"
                    }
                };

                var entity = handler.GetEntity(param);
                // No match leaves the cached fields unchanged rather than clearing them.
                if (entity != null)
                {
                    Mail.From = entity.From;
                    Mail.Cc = entity.Cc;
                    Mail.Subject = entity.Subject;
                }

                // An explicit template wins; the stored one fills in only a null.
                if (template == null && entity != null)
                    template = entity.Template;
            }

            // To is always overwritten, even with null; the other fields change only for non-null
            // arguments. An argument therefore beats the configuration: a type giving Cc "a" with
            // cc "b" sends "b".
            Mail.To = to;
            if (from != null)   Mail.From = from;
            if (cc != null)     Mail.Cc = cc;
            if (subject != null)    Mail.Subject = subject;

            // A null viewBag falls back to the public ViewBag.
            Bind(viewBag ?? ViewBag, model);
            var precompile = Helper.Precompile(template);
            Mail.Body = _render.DoRender(precompile);

            // The send result is discarded and Message is not updated here.
            Service.Instance.Send(Mail);
        }

        public bool SendMail(MailItem itm)
        {
            // Every field is copied as-is, nulls included, replacing whatever earlier calls left
            // on the cached item.
            Mail.To = itm.To;
            Mail.From = itm.From;
            Mail.Cc = itm.Cc;
            Mail.Subject = itm.Subject;
            Mail.Body = itm.Body;

            // Only a missing body triggers rendering; the result is written back to itm as well,
            // so a caller reusing itm won't render again.
            if (itm.Body == null)
            {
                Bind(itm.ViewBag, itm.Model);
                var precompile = Helper.Precompile(itm.Template);
                itm.Body = Mail.Body = _render.DoRender(precompile);
            }

            var ok = Service.Instance.Send(Mail);
            // Copies the service message so callers can read it after a false result.
            Message = Service.Instance.Message;
            return ok;
        }

        /// <summary>
        /// Renders without sending, yet still sets the cached Mail.Body, and returns the same
        /// MailItem instance.
        /// </summary>
        public MailItem RenderTemplate(MailItem itm)
        {
            if (itm.Body == null)
            {
                Bind(itm.ViewBag, itm.Model);
                var precompile = Helper.Precompile(itm.Template);
                itm.Body = Mail.Body = _render.DoRender(precompile);
            }

            return itm;
        }
    }
}
