/*
 * Builds and sends a push message for a data item. Push reads the item's template ids, then asks
 * the overridable hooks for the template name, subject and recipient. An active push configuration
 * for the module can then override the subject and the template name. The template name is
 * resolved to a file under the module's push template folder, preferring a company subfolder. That
 * path is written back onto the item so GetBody can open the same file, and the message goes to
 * PushManager. The outcome comes back as a ResultItem rather than an exception, and subclasses
 * supply the hooks, whose base versions return empty values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.IO;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Push
{
    public class BasePush : BaseHandler
    {
        /// <summary>
        /// Cached after the first Push that needs it. Later calls on the same instance reuse it
        /// whatever template ids the item carries, so set it to null to force a fresh lookup.
        /// </summary>
        public PushConfigEntity Config;
        public DataTable Data;

        public BasePush(CredentialToken credential) : base(credential)
        {
        }

        public BasePush(CredentialToken credential, BaseToken token) : base(credential)
        {
            Token = token;
        }

        public BaseToken Token { get; set; }
        public virtual string TemplateId { get; set; }

        private string TemplatePath
        {
            get
            {
                // The System module keeps its push templates directly under the application base
                // directory, while other modules use a folder named after the module; for example,
                // module HR gives <base>HR\Template\Push. BaseDirectory is concatenated with no
                // separator, so it is relied on to end with one.
                if (CredentialToken.Module == "System") return $@"{AppDomain.CurrentDomain.BaseDirectory}Template\Push";
                else return $@"{AppDomain.CurrentDomain.BaseDirectory}{CredentialToken.Module}\Template\Push";
            }
        }

        public virtual string TemplateName { get { return string.Empty; } }

        /// <summary>
        /// Loads active configuration rows for the template id and module, then narrows them by the
        /// secondary id. Rows whose VALUE2 equals templateId2 win. If none match, or no secondary
        /// id is given, rows with a blank or null VALUE2 act as the default. The remaining table is
        /// then mapped to one entity.
        /// </summary>
        private PushConfigEntity GetPushConfig(string templateId, string templateId2, string module)
        {
            PushConfigParam p = new PushConfigParam();
            p.Query.Value = templateId;
            p.Query.Module = module;
            p.Query.Active = "1";

            var handler = new PushConfigHandler(CredentialToken);
            DataTable dt = handler.Get(p);
            var view = dt.AsDataView();
            if (!string.IsNullOrEmpty(templateId2))
            {
                // Single quotes are doubled so the id stays one string literal inside the filter
                // expression; for example, a'b becomes 'a''b'.
                view.RowFilter = "VALUE2 = '" + templateId2.Replace("'", "''") + "'";
                if (view.Count > 0)
                {
                    dt = view.ToTable();
                }
                else
                {
                    view.RowFilter = "VALUE2 = '' or VALUE2 is null";
                    dt = view.ToTable();
                }
            }
            else
            {
                view.RowFilter = "VALUE2 = '' or VALUE2 is null";
                dt = view.ToTable();
            }

            PushConfigEntity entity = dt.ToClass<PushConfigEntity>(false, true);
            return entity;
        }

        public virtual string GetRecordId(IItem iitem)
        {
            return string.Empty;
        }

        public virtual string GetTemplate(IItem iitem)
        {
            return TemplateName;
        }

        public virtual string GetSubject(IItem iitem)
        {
            return string.Empty;
        }

        /// <summary>
        /// Fills placeholders in a configured subject from the employee record keyed by the item's
        /// RecordEmpNo. Each Replace runs over the whole string in the order shown.
        /// </summary>
        public virtual string GetSubject(IItem iitem, string subject)
        {
            var empNo = ((BaseDataItem)iitem).RecordEmpNo;
            subject = subject.Replace("#EMP_NO", empNo);
            subject = subject.Replace("#EMP_NAME", this.Emp[empNo].EmpName);
            subject = subject.Replace("#EMP_ALIAS", this.Emp[empNo].EmpAlias);
            subject = subject.Replace("#EMP_ALIASNAME", this.EmpAliasName[empNo]);
            subject = subject.Replace("#DEPARTMENT", this.Emp[empNo].DepartmentCode);
            return subject;
        }

        public virtual List<Tuple<byte[], string>> GetAttachment(IItem iitem)
        {
            return null;
        }

        public virtual string GetTo(IItem iitem)
        {
            return string.Empty;
        }

        public virtual string GetTo(IItem iitem, Approver approver)
        {
            return string.Empty;
        }

        public virtual string GetBody(IItem iitem)
        {
            // Template holds the resolved file path that Push stored on the item, not the template
            // name. With no path, the body is empty.
            var template = ((BaseDataItem)iitem).Template;
            if (string.IsNullOrEmpty(template)) return string.Empty;
            // The reader is disposed once read. Lines are joined without newlines, and any "<%@ Page"
            // directive line is dropped.
            string s = string.Empty;
            string body = string.Empty;
            using (StreamReader sr = File.OpenText(template))
            {
                while ((s = sr.ReadLine()) != null)
                {
                    if (s.StartsWith("<%@ Page"))
                    {
                        continue;
                    }

                    body += s;
                }
            }

            return body;
        }

        public virtual dynamic GetViewBag(IItem iitem)
        {
            dynamic vb = new ExpandoObject();
            // Taken when the bag is built and formatted as day/month/year with a 24-hour clock.
            vb.DateTime = System.DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
            vb.Company = CredentialToken.Company;
            vb.Module = CredentialToken.Module;
            vb.Period = CredentialToken.Period;
            return vb;
        }

        public virtual ResultItem Push(IItem iitem)
        {
            // Passing a null approver makes Push use the single-argument GetTo hook.
            return Push(iitem, null);
        }

        public virtual ResultItem Push(IItem iitem, Approver approver)
        {
            // Any exception from the hooks, the config lookup, the template copy or the send is
            // caught and returned as Status -1 with the exception text. Success is Status 1.
            ResultItem result = new ResultItem();

            try
            {
                dynamic vb = GetViewBag(iitem);
                string recordId = GetRecordId(iitem);
                string templateId = ((BaseDataItem)iitem).TemplateId;
                string templateId2 = ((BaseDataItem)iitem).TemplateId2;
                string userId = ((BaseDataItem)iitem).LoginId;
                string empNo = ((BaseDataItem)iitem).EmpNo;
                string key1 = ((BaseDataItem)iitem).Key1;
                string key2 = ((BaseDataItem)iitem).Key2;
                string key3 = ((BaseDataItem)iitem).Key3;
                string type = ((BaseDataItem)iitem).Type;
                string location = ((BaseDataItem)iitem).Location;
                string action = ((BaseDataItem)iitem).Action;
                string template = GetTemplate(iitem);
                string subject = GetSubject(iitem);

                string to = approver != null ? GetTo(iitem, approver) : GetTo(iitem);

                var async = ((BaseDataItem)iitem).Async;
                var asyncRetry = ((BaseDataItem)iitem).AsyncRetry;
                var asyncDuration = ((BaseDataItem)iitem).AsyncDuration;
                bool nonHttp = ((BaseDataItem)iitem).NonHttp;

                // Config values override the hook results only when non-empty, so a config row
                // with a blank subject keeps the value from GetSubject.
                if (Config == null) Config = GetPushConfig(templateId, templateId2, CredentialToken.Module);
                if (!string.IsNullOrEmpty(Config.Subject))
                {
                    subject = GetSubject(iitem, Config.Subject);
                }

                if (!string.IsNullOrEmpty(Config.Template))
                {
                    template = Config.Template;
                }

                // The resolved path can be empty when no file is found. It is also stored on the
                // item so that GetBody reads the same file.
                string template2 = GetTemplate(TemplatePath, template);

                ((BaseDataItem)iitem).Template = template2;
                PushMessageItem message = new PushMessageItem();
                message.Template = template2;
                message.TemplateId = templateId;
                message.TemplateId2 = templateId2;
                message.To = to;
                message.Title = subject;
                message.ViewBag = vb;

                PushManager pm = new PushManager(CredentialToken);
                var sendingResult = pm.Send(message);
                // A false send result carries the manager's message back instead of throwing.
                if (!sendingResult)
                {
                    result.Status = -1;
                    result.Message = pm.Message;
                    return result;
                }


                result.Status = 1;
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.Message = ex.ToString();
            }

            return result;
        }

        /// <summary>
        /// Looks for the template first in a company subfolder, then in the shared folder. With
        /// path P, company C and name t, P\C\t is returned if present, else P\t.
        /// </summary>
        public string GetTemplate(string templatePath, string templateName)
        {
            string path = $"{templatePath}\\{templateName}";
            string cpath = $"{templatePath}\\{CredentialToken.Company}\\{templateName}";
            if (File.Exists(cpath))
            {
                return cpath;
            }
            else if (File.Exists(path))
            {
                return path;
            }
            else
            {
                // Only AppLogin sessions seed a missing template. The file is copied from the
                // module's template folder in the solution tree into the company subfolder, which
                // is created if needed, and the new path is returned. A missing source makes
                // File.Copy throw, which Push turns into a failed result.
                if (CredentialToken.LoginMethod == "AppLogin")
                {
                    string dpath = $"{templatePath}\\{CredentialToken.Company}";
                    // A company-specific SolutionPath key takes precedence over the general one.
                    var rootPath = ConfigUtil.Key($"{CredentialToken.Company}-SolutionPath");
                    if(string.IsNullOrEmpty(rootPath)) rootPath = ConfigUtil.Key("SolutionPath");
                    string mpath =  $@"{rootPath}\{CredentialToken.Module}\Template\Push\{templateName}";
                    if (!Directory.Exists(dpath)) Directory.CreateDirectory(dpath);
                    string npath = dpath + "\\" + templateName;
                    if (!File.Exists(npath))
                    {
                        File.Copy(mpath, npath);
                        return npath;
                    }
                }

                // Other login methods get an empty path when neither file exists.
                return string.Empty;
            }
        }
    }
}
