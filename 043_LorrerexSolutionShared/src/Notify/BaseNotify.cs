/*
 * Builds and sends notification mails for one record and for batches of records. Notify runs the
 * view-bag setters, which create the URL, file-link, QR code, Apple and Android items on the data
 * item and turn them into HTML anchor placeholders. It then merges the virtual Get* defaults with
 * the mail configuration row, resolves the template file and passes a MailItem to MailManager.
 * NotifyBatch looks up a notify definition and creates a module-specific notifier by reflection.
 * It loads the data rows, groups recipients by route, role or data columns and builds one MailItem
 * per recipient. Shared instance state (Token, Config, Configs, Data and the inherited ErrMsg)
 * carries values between these calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;
using System.Reflection;
using System.Data;
using System.Dynamic;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Core.Handlers;

namespace Lorrerex.Solution.Shared.Notify
{
    /// <summary>
    /// Members used here but not declared in this class, such as CredentialToken, Emp, EmpEmail,
    /// EmpAliasName and ErrMsg, come from BaseHandler. Emp, EmpEmail and EmpAliasName are indexed
    /// by employee number. Nearly every IItem parameter is cast to BaseDataItem or NotifyItem, so
    /// passing any other item type throws InvalidCastException.
    /// </summary>
    public class BaseNotify : BaseHandler, INotify
    {
        /// <summary>
        /// Token and Config stay null with this constructor. Notify then loads Config lazily, and
        /// GetTemplate does not try any custom-key template paths.
        /// </summary>
        public BaseNotify(CredentialToken credential)
            : base(credential)
        {
        }

        /// <summary>
        /// The stored token supplies CustomKey, which GetTemplate uses to search customized
        /// template folders, and MailLink, which picks the LINK placeholder target in
        /// SetViewBagForUrl.
        /// </summary>
        public BaseNotify(CredentialToken credential, BaseToken token)
            : base(credential)
        {
            Token = token;
        }

        /// <summary>
        /// Loads the mail configuration up front. Because an empty templateId makes GetMailConfig
        /// return null, Config can still be null afterwards, and Notify then loads it itself.
        /// </summary>
        public BaseNotify(CredentialToken credential, BaseToken token, string templateId)
            : base(credential)
        {
            Token = token;

            // With one argument this binds to the overload with the optional templateId2, so it
            // queries for rows whose Value2 is empty.
            Config = GetMailConfig(templateId);
        }

        //Notify Token
        public BaseToken Token { get; set; }

        public virtual string TemplateId { get; set; }

        /// <summary>
        /// The base directory returned by AppDomain normally ends with a separator, so no slash is
        /// inserted after it. For example, module "Leave" gives "&lt;base&gt;Leave\Template\Mail",
        /// while module "System" gives "&lt;base&gt;Template\Mail" with no module folder.
        /// </summary>
        private string TemplatePath
        {
            get
            {
                if (CredentialToken.Module == "System")
                    return string.Format(@"{0}Template\Mail", AppDomain.CurrentDomain.BaseDirectory);
                else
                    return string.Format(@"{0}{1}\Template\Mail", AppDomain.CurrentDomain.BaseDirectory, CredentialToken.Module);
            }
        }

        /// <summary>
        /// The default is an empty name. GetTemplate(IItem) returns it, so a subclass that does not
        /// override it depends on Config.Template to name the file in Notify.
        /// </summary>
        public virtual string TemplateName
        {
            get
            {
                return string.Empty;
            }
        }

        // notify detail values
        public DataTable Data;
        /// <summary>
        /// When set, its From, To, Cc, Subject and Template override or extend the values from the
        /// Get* methods in Notify, and GetCcTo expands its Cc list. Once loaded it is reused by
        /// every later Notify call on the same instance.
        /// </summary>
        public MailConfigEntity Config;
        /// <summary>
        /// Per-instance cache for GetSubject(templateId, templateId2). It is created on first use
        /// and only grows.
        /// </summary>
        public List<MailConfigEntity> Configs;

        /// <summary>
        /// Returns null without a database call when templateId is empty. Otherwise it asks for the
        /// active row of the current module whose Value and Value2 both match exactly. This differs
        /// from the three-argument overload, which falls back to a row with a blank VALUE2.
        /// </summary>
        private MailConfigEntity GetMailConfig(string templateId, string templateId2 = "")
        {
            if (string.IsNullOrEmpty(templateId)) return null;

            MailConfigParam param =
                new MailConfigParam
                {
                    Query =
                    {
                        Value = templateId,
                        Value2 = templateId2,
                        Module = CredentialToken.Module,
                        Active = "1"
                    }
                };

            return new MailConfigHandler(CredentialToken).GetEntity(param);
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
        /// Fills subject placeholders from the employee named by RecordEmpNo, using the Emp and
        /// EmpAliasName lookups. For example, "Claim of #EMP_NAME (#EMP_NO)" with RecordEmpNo "E01"
        /// and employee name "Name1" becomes "Claim of Name1 (E01)". Notify calls this only when
        /// Config.Subject is not empty.
        /// </summary>
        public virtual string GetSubject(IItem iitem, string subject)
        {
            var empNo = ((BaseDataItem)iitem).RecordEmpNo;
            subject = subject.Replace("#EMP_NO", empNo);
            subject = subject.Replace("#EMP_NAME", Emp[empNo].EmpName);
            subject = subject.Replace("#EMP_ALIAS", Emp[empNo].EmpAlias);
            subject = subject.Replace("#EMP_ALIASNAME", EmpAliasName[empNo]);
            subject = subject.Replace("#DEPARTMENT", Emp[empNo].DepartmentCode);
            subject = subject.Replace("#COMPANY", Emp[empNo].CompanyCode);

            return subject;
        }

        /// <summary>
        /// Returns (Subject, Template) for a pair of template ids. It looks in the Configs cache
        /// first and loads from the database on a miss. The batch path in NotifyBatch calls it with
        /// mailConfig.Value and the BATCH value to pick a per-group subject and template; a null
        /// result leaves mailConfig unchanged.
        /// </summary>
        public Tuple<string, string> GetSubject(string templateId, string templateId2)
        {
            if (Configs == null) Configs = new List<MailConfigEntity>();

            var notify = Configs.Where(c => c.Value == templateId && c.Value2 == templateId2);

            if (notify.Any())
                return Tuple.Create(notify.First().Subject, notify.First().Template);
            else
            {
                var entity = GetMailConfig(templateId, templateId2);

                // A loaded entity without an Id counts as not found. It is not cached, so the same
                // pair is queried again on the next call, and the method falls through to return
                // null.
                if (entity.Id.HasValue)
                {
                    Configs.Add(entity);
                    return Tuple.Create(entity.Subject, entity.Template);
                }
            }

            return null;
        }

        public virtual string GetSubSubject(IItem iitem)
        {
            return string.Empty;
        }

        /// <summary>
        /// Attachments are (content bytes, file name) pairs. The null default means no attachments,
        /// and GetMailItem passes that null on unchanged.
        /// </summary>
        public virtual List<Tuple<byte[], string>> GetAttachment(IItem iitem, Approver approver = null)
        {
            return null;
        }

        public virtual string GetFrom(IItem iitem)
        {
            return string.Empty;
        }

        public virtual string GetTo(IItem iitem)
        {
            return string.Empty;
        }

        public virtual string GetTo(IItem iitem, Approver approver)
        {
            return string.Empty;
        }

        public virtual string GetCc(IItem iitem)
        {
            return string.Empty;
        }

        public virtual string GetBcc(IItem iitem)
        {
            return string.Empty;
        }

        public virtual string GetReply(IItem iitem)
        {
            return string.Empty;
        }

        /// <summary>
        /// Reads the template file whose path Notify stored in item.Template just before calling
        /// this method. Lines starting with the page directive are skipped and the rest are joined
        /// without line breaks. For example, the lines "&lt;p&gt;a&lt;/p&gt;" and
        /// "&lt;p&gt;b&lt;/p&gt;" become "&lt;p&gt;a&lt;/p&gt;&lt;p&gt;b&lt;/p&gt;".
        /// </summary>
        public virtual string GetBody(IItem iitem)
        {
            var template = ((BaseDataItem)iitem).Template;

            if (string.IsNullOrEmpty(template)) return string.Empty;

            // File.OpenText throws when the path does not exist. Inside Notify that exception is
            // caught and becomes status -1 with the exception text.
            using var stream = File.OpenText(template);

            var line = string.Empty;

            var body = string.Empty;

            while ((line = stream.ReadLine()) != null)
            {
                if (line.StartsWith("<%@ Page"))
                    continue;

                body += line;
            }

            return body;
        }

        /// <summary>
        /// Starts every view bag with the send time (day-first, 24-hour format) and the
        /// credential's company, module and period. The SetViewBagFor* methods then add the link
        /// placeholders to this same object.
        /// </summary>
        public virtual dynamic GetViewBag(IItem iitem)
        {
            dynamic viewBag = new ExpandoObject();

            viewBag.DateTime = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");

            viewBag.Company = CredentialToken.Company;

            viewBag.Module = CredentialToken.Module;

            viewBag.Period = CredentialToken.Period;

            return viewBag;
        }

        //template url login
        public virtual string GetSignIn(IItem iitem)
        {
            // Needs the Url item that SetUrl creates first. It builds the query
            // "c=company&e=user&r=role&l=location&m=module" and AES-encrypts the whole query into
            // a single opaque string. The result has the form
            // "{domain}/{solution}/{page}?{encrypted}".
            var url = ((BaseDataItem)iitem).Url;

            var domain = url.Domain;

            var solutionName = url.SolutionName;

            // A null and an empty location both give an empty "l=" value. For example, company
            // "C1", user "E01", role "ADMIN", no location and module "Leave" give
            // "c=C1&e=E01&r=ADMIN&l=&m=Leave" before encryption.
            var location = !string.IsNullOrEmpty(url.Location) ? url.Location : string.Empty;

            var role = url.Role;

            var userId = url.UserId;

            var company = CredentialToken.Company;

            var module = CredentialToken.Module;

            var sessions = @String.Format("c={0}&e={1}&r={2}&l={3}&m={4}", company, userId, role, location, module);

            sessions = EncryptUtil.AesEncrypt(sessions);

            var file = "";
            // The company-specific "m2" setting is checked before the global SolutionVersion "3".
            // Under "m2", a non-empty "<company>-TimeSolutionName" setting replaces the solution
            // name taken from the Url item. Every other case uses the "Login.aspx" page.
            if (ConfigUtil.Key(CredentialToken.Company + "-SolutionVersion") == "m2")
            {
                if (ConfigUtil.Key(CredentialToken.Company + "-TimeSolutionName") != "")
                    solutionName = ConfigUtil.Key(CredentialToken.Company + "-TimeSolutionName");
                file = "Login.aspx";
            }
            else if (ConfigUtil.Key("SolutionVersion") == "3")
            {
                file = "Home/Login";
            }
            else
            {
                file = "Login.aspx";
            }

            var address = string.Format("{0}/{1}/{2}?{3}", domain, solutionName, file, sessions);

            return address;
        }

        /// <summary>
        /// Same construction as GetSignIn, except that it uses Domain2. The two methods have to be
        /// changed together to keep the LOGIN and LOGIN2 links consistent.
        /// </summary>
        public virtual string GetSignIn2(IItem iitem)
        {
            var url = ((BaseDataItem)iitem).Url;

            var domain = url.Domain2;

            var solutionName = url.SolutionName;

            var location = !string.IsNullOrEmpty(url.Location) ? url.Location : string.Empty;

            var role = url.Role;

            var userId = url.UserId;

            var company = CredentialToken.Company;

            var module = CredentialToken.Module;

            var sessions = @String.Format("c={0}&e={1}&r={2}&l={3}&m={4}", company, userId, role, location, module);

            sessions = EncryptUtil.AesEncrypt(sessions);

            var file = "";
            if (ConfigUtil.Key(CredentialToken.Company + "-SolutionVersion") == "m2")
            {
                if (ConfigUtil.Key(CredentialToken.Company + "-TimeSolutionName") != "")
                    solutionName = ConfigUtil.Key(CredentialToken.Company + "-TimeSolutionName");
                file = "Login.aspx";
            }
            else if (ConfigUtil.Key("SolutionVersion") == "3")
            {
                file = "Home/Login";
            }
            else
            {
                file = "Login.aspx";
            }

            var address = string.Format("{0}/{1}/{2}?{3}", domain, solutionName, file, sessions);

            return address;
        }

        //template openid url
        public virtual string GetOpenId(IItem iitem)
        {
            // Joins Domain and OpenIdUrl with a slash and adds no query string. OpenIdUrl is
            // assigned only by the one-argument SetUrl, not by the overload that takes an
            // approver.
            var url = ((BaseDataItem)iitem).Url;

            var domain = url.Domain;

            var file = url.OpenIdUrl;

            var address = string.Format("{0}/{1}", domain, file);

            return address;
        }

        //previous approvers email
        public virtual List<string> GetPreviousApproversEmail(IItem iitem)
        {
            // Returns the emails of every approver placed before the current one in the Approvers
            // list. The current approver is found by EmpNo and Level, searched inside groups when
            // the current approver has a Group. Emails come from EmpEmail, and empty ones are left
            // out.
            var data = (BaseDataItem)iitem;

            var emails = new List<string>();

            if (data.Approvers != null && data.Approvers.Count > 0 && data.Approver != null)
            {
                var index = data.Approver.Group != null ?
                    data.Approvers.FindIndex(a => a.Group.Any(g => g.EmpNo == data.Approver.EmpNo && g.Level == data.Approver.Level)):
                    data.Approvers.FindIndex(a => a.EmpNo == data.Approver.EmpNo && a.Level == data.Approver.Level);

                // A status of "A" or "R" starts one position before the current approver; any
                // other status starts two positions before. Example: with Approvers [L1, L2, L3]
                // and the current approver L3 at index 2, status "A" collects L2 then L1, while
                // status "P" collects only L1.
                var standin = data.Status.Status == "A" || data.Status.Status == "R" ? 1 : 2;

                // If the current approver is not found, FindIndex returns -1, previous becomes
                // negative, the loop never runs and an empty list is returned.
                var previous = index - standin;

                while (previous >= 0)
                {
                    // For a group entry every member's email is added, so one list position can
                    // add several addresses.
                    if (data.Approvers.ElementAt(previous).Group != null)
                    {
                        var group = data.Approvers.ElementAt(previous).Group;

                        foreach (var g in group)
                        {
                            var email = EmpEmail[g.EmpNo];

                            if (!string.IsNullOrEmpty(email))
                                emails.Add(email);
                        }
                    }
                    else
                    {
                        var email = EmpEmail[data.Approvers.ElementAt(previous).EmpNo];

                        if (!string.IsNullOrEmpty(email))
                            emails.Add(email);
                    }

                    previous--;
                }
            }
            return emails;
        }

        /// <summary>
        /// Iterates data.Approvers without a null check, so the item must have an Approvers list.
        /// The list is in Approvers order, and entries whose EmpEmail lookup is empty are skipped.
        /// </summary>
        public virtual List<string> GetApproversEmail(IItem iitem)
        {
            var data = (BaseDataItem)iitem;

            var emails = new List<string>();

            foreach (var a in data.Approvers)
            {
                var email = EmpEmail[a.EmpNo];

                if (!string.IsNullOrEmpty(email))
                    emails.Add(email);
            }

            return emails;
        }

        //mail url
        public virtual string GetUrl(IItem iitem)
        {
            // Builds the main approval link. The ten fields a, c, e, p, r, m, l, x, y and u (key
            // "Link", company, user, the value from GetEncrytedPassword, role, module, location,
            // period, cycle and login id) are AES-encrypted together. The page is then chosen from
            // the single-sign-on settings.
            var url = ((BaseDataItem)iitem).Url;

            var key = "Link";

            var domain = url.Domain;

            var solutionName = url.SolutionName;

            var role = url.Role;

            var module = url.Module;

            var location = url.Location;

            var userId = url.UserId;

            var loginId = url.LoginId;

            // The p field is taken from EmpManager for url.UserId, which is the approver's number
            // when SetUrl received an approver.
            var password = new EmpManager(CredentialToken).GetEncrytedPassword(url.UserId);

            var company = CredentialToken.Company;

            var period = CredentialToken.Period;

            var cycle = CredentialToken.Cycle;

            var content = string.Format("a={0}&c={1}&e={2}&p={3}&r={4}&m={5}&l={6}&x={7}&y={8}&u={9}", key, company, userId, password, role, module, location, period, cycle, loginId);

            var file = "";
            // The page choice follows the same precedence as GetSignIn: company "m2" first, then
            // global version "3", otherwise the classic page.
            if (ConfigUtil.Key(CredentialToken.Company + "-SolutionVersion") == "m2")
            {
                if (ConfigUtil.Key(CredentialToken.Company + "-TimeSolutionName") != "")
                    solutionName = ConfigUtil.Key(CredentialToken.Company + "-TimeSolutionName");
                file = "Redirect.aspx";
            }
            else if (ConfigUtil.Key("SolutionVersion") == "3")
            {
                file = "Home/Redirect";
                // In version "3" the extra "&k=" value is appended before encryption, so it ends
                // up inside the ciphertext and not as a separate query field.
                var key2 = Lorrerex.Misc2.Utils.ScrambleUtil.GetLoginKey();
                content += string.Format("&k={0}", key2);
            }
            else
            {
                file = "Redirect.aspx";
            }

            var authorizeUrl = EncryptUtil.AesEncrypt(content);

            // vsSignIn carries only the company and session context (no user, password or login
            // id). It is used only for the AD sign-on page.
            var vsSignIn = string.Format("c={0}&r={1}&m={2}&l={3}&x={4}&y={5}", company, role, module, location, period, cycle);

            vsSignIn = EncryptUtil.AesEncrypt(vsSignIn);

            var address = string.Empty;

            // Precedence: ADSignOn "1" wins. Next, ADFService "1" together with a non-empty
            // "<company>-ADFSUrl" gives a plain "SignIn.aspx?c=company" link with nothing
            // encrypted. Otherwise the Redirect page gets the encrypted content; note that in that
            // format string {3} is the page and {2} is the query.
            if (ConfigUtil.Key("ADSignOn") == "1")
                address = string.Format("{0}/{1}/AdSignIn.aspx?{2}", domain, solutionName, vsSignIn);
            else if (ConfigUtil.Key("ADFService") == "1" && !string.IsNullOrEmpty(ConfigUtil.Key(company + "-ADFSUrl")))
                address = string.Format("{0}/{1}/SignIn.aspx?c={2}", domain, solutionName, company);
            else
                address = string.Format("{0}/{1}/{3}?{2}", domain, solutionName, authorizeUrl, file);

            return address;
        }

        /// <summary>
        /// Builds the OLDLINK target with an unencrypted query that uses long parameter names. It
        /// always points at Redirect.aspx, whatever the version settings are.
        /// </summary>
        public virtual string GetOldUrl(IItem iitem)
        {
            var url = ((BaseDataItem)iitem).Url;

            var domain = url.Domain;

            var solutionName = url.SolutionName;

            var role = url.Role;

            var module = url.Module;

            var location = url.Location;

            var userId = url.UserId;

            var password = new EmpManager(CredentialToken).GetEncrytedPassword(url.UserId);

            var company = CredentialToken.Company;

            // A missing period falls back to the current month in yyyyMM form, and a missing cycle
            // falls back to "E". GetUrl and GetUrl2 pass null values through as empty fields
            // instead.
            var period = CredentialToken.Period ?? DateTime.Now.ToString("yyyyMM");

            var cycle = CredentialToken.Cycle ?? "E";

            var content = string.Format("company={0}&emp={1}&p={2}&access={3}&eapplication={4}&goto={5}&logperiod={6}&logcycle={7}", company, userId, password, role, module, location, period, cycle);

            var url2 = string.Format("{0}/{1}/Redirect.aspx?{2}", domain, solutionName, content);

            return url2;
        }


        /// <summary>
        /// Differs from GetUrl in four ways: it uses Domain2, ignores the company "m2" setting,
        /// adds no "k" login key and has no ADFS branch.
        /// </summary>
        public virtual string GetUrl2(IItem iitem)
        {
            var url = ((BaseDataItem)iitem).Url;

            var key = "Link";

            var domain = url.Domain2;

            var solutionName = url.SolutionName;

            var role = url.Role;

            var module = url.Module;

            var location = url.Location;

            var userId = url.UserId;

            var loginId = url.LoginId;

            var password = new EmpManager(CredentialToken).GetEncrytedPassword(url.UserId);

            var company = CredentialToken.Company;

            var period = CredentialToken.Period;

            var cycle = CredentialToken.Cycle;

            var content = string.Format("a={0}&c={1}&e={2}&p={3}&r={4}&m={5}&l={6}&x={7}&y={8}&u={9}", key, company, userId, password, role, module, location, period, cycle, loginId);

            var authorizeUrl = EncryptUtil.AesEncrypt(content);

            var vsSignIn = string.Format("c={0}&r={1}&m={2}&l={3}&x={4}&y={5}", company, role, module, location, period, cycle);

            vsSignIn = EncryptUtil.AesEncrypt(vsSignIn);

            var file = ConfigUtil.Key("SolutionVersion") == "3" ? "Home/Redirect" : "Redirect.aspx";

            // When ADSignOn is "1", the AD sign-on link is produced no matter which page was
            // chosen above.
            var address = ConfigUtil.Key("ADSignOn") == "1" ?
                string.Format("{0}/{1}/AdSignIn.aspx?{2}", domain, solutionName, vsSignIn) :
                string.Format("{0}/{1}/{3}?{2}", domain, solutionName, authorizeUrl, file);

            return address;
        }

        //mail file link
        public virtual string GetFileLink(IItem iitem)
        {
            // Needs the FileLink item from SetFileLink, with File filled in. The query
            // "file=..&m=..&c=..&t=.." is encrypted; t is the expiry timestamp that SetFileLink
            // set three days ahead.
            var item = ((BaseDataItem)iitem).FileLink;

            var domain = item.Domain;

            var solutionName = item.SolutionName;

            var module = item.Module;

            var file = item.File;

            var company = item.Company;

            var timeOut = item.TimeOut;

            var content = string.Format("file={0}&m={1}&c={2}&t={3}", file, module, company, timeOut);

            var file1 = "";
            // Both the company "m2" setting and global version "3" give the "Download/File" route.
            // Only the remaining case uses "Download.aspx".
            if (ConfigUtil.Key(CredentialToken.Company + "-SolutionVersion") == "m2")
            {
                file1 = "Download/File";
            }
            else if (ConfigUtil.Key("SolutionVersion") == "3")
            {
                file1 = "Download/File";
            }
            else
            {
                file1 = "Download.aspx";
            }

            content = EncryptUtil.AesEncrypt(content);

            var link = string.Format("{0}/{1}/{2}?{3}", domain, solutionName, file1, content);

            return link;
        }

        //apple

        public virtual string GetApple(IItem iitem)
        {
            var item = ((BaseDataItem)iitem).Apple;

            var appId = item.AppId;

            var domain = item.Domain;

            var solutionName = item.SolutionName;

            var module = item.Module;

            var location = item.Location;

            var role = item.Role;

            var userId = item.UserId;

            var company = CredentialToken.Company;

            var sessions = @String.Format("c={0}&e={1}&r={2}&m={3}&l={4}", company, userId, role, module, location);

            sessions = EncryptUtil.AesEncrypt(sessions);

            sessions = string.Format("{0}://{1}", appId, sessions);

            sessions = EncryptUtil.AesEncrypt(sessions);

            // Version "3" passes the ciphertext as the link parameter of the Apple/Page route.
            // Otherwise it becomes the whole query string of Apple.aspx.
            var address = ConfigUtil.Key("SolutionVersion") == "3" ? string.Format("{0}/{1}/Apple/Page?link={2}", domain, solutionName, sessions) : string.Format("{0}/{1}/Apple.aspx?{2}", domain, solutionName, sessions);

            return address;
        }

        //android
        public virtual string GetAndroid(IItem iitem)
        {
            // Unlike GetApple there is a single encryption and no domain or solution path. The
            // address is "{appId}/{encrypted}", where appId falls back to a fixed default base
            // when the Android item has none.
            var item = ((BaseDataItem)iitem).Android;

            var appId = !string.IsNullOrEmpty(item.AppId) ? item.AppId : @"http://mobile-app.example";

            var module = item.Module;

            var location = item.Location;

            var role = item.Role;

            var userId = item.UserId;

            var company = CredentialToken.Company;

            var sessions = @String.Format("c={0}&e={1}&r={2}&m={3}&l={4}", company, userId, role, module, location);

            sessions = EncryptUtil.AesEncrypt(sessions);

            var address = string.Format("{0}/{1}", appId, sessions);

            return address;
        }

        //template text
        public virtual string GetUrlText(IItem iitem)
        {
            // Returns the anchor text SetUrl chose: the configured UrlText, or else the fallback
            // text of the SetUrl overload that ran.
            var url = ((BaseDataItem)iitem).Url;

            return url.Text;
        }

        //template text
        public virtual string GetUrlText2(IItem iitem)
        {
            // Same as GetUrlText but for the second link, backed by UrlText2.
            var url = ((BaseDataItem)iitem).Url;

            return url.Text2;
        }

        public virtual string GetFileLinkText(IItem iitem)
        {
            // Text chosen in SetFileLink, with a fixed English fallback when FileText is not
            // configured.
            var item = ((BaseDataItem)iitem).FileLink;

            return item.Text;
        }

        public virtual string GetAppleText(IItem iitem)
        {
            var item = ((BaseDataItem)iitem).Apple;

            return item.Text;
        }

        public virtual string GetAndroidText(IItem iitem)
        {
            var item = ((BaseDataItem)iitem).Android;

            return item.Text;
        }

        /// <summary>
        /// Empty by default. SetViewBagForUrl sets APPROVE, and likewise REJECT, only when an
        /// override returns a non-empty address.
        /// </summary>
        public virtual string GetApproveUrl(IItem iitem)
        {
            return string.Empty;
        }

        public virtual string GetRejectUrl(IItem iitem)
        {
            return string.Empty;
        }

        /// <summary>
        /// Always replaces the item's Url with a new UrlItem. It reads the System-module sign-in
        /// parameters into a SignInToken and fills the link fields from that token and the current
        /// credential. Everything the URL-building Get* methods read comes from here.
        /// </summary>
        public virtual void SetUrl(IItem iitem)
        {
            ((BaseDataItem)iitem).Url = new UrlItem();

            var item = ((BaseDataItem)iitem).Url;

            // The parameter lookup is always made with Module "System", so domains and link texts
            // are shared by all modules.
            var handler = new ParamHandler(CredentialToken);

            var param = new ParamParam
            {
                Field = ParamParam.Fields.Token,
                Query =
                {
                    Module = "System"
                }
            };

            var data = handler.Get(param);

            var token = data.ToToken<SignInToken>();

            // The fallback text is the "ClickApprove" resource in the culture named by
            // CredentialToken.Language, so Language must be a valid culture name.
            var clickApprove = Language.Message.ResourceManager.GetString("ClickApprove", new System.Globalization.CultureInfo(CredentialToken.Language));

            item.Text = !string.IsNullOrEmpty(token.UrlText) ? token.UrlText : clickApprove;

            item.Text2 = !string.IsNullOrEmpty(token.UrlText2) ? token.UrlText2 : clickApprove;

            item.Domain = token.Domain;

            item.Domain2 = token.Domain2;

            item.SolutionName = CredentialToken.SolutionName;

            item.Role = CredentialToken.Role;

            item.UserId = CredentialToken.UserId;

            item.LoginId = CredentialToken.LoginId;

            item.Company = CredentialToken.Company;

            item.Period = CredentialToken.Period;

            item.OpenIdUrl = token.OpenIdUrl;
        }

        /// <summary>
        /// Approver variant: the fallback text is a fixed English sentence, UserId and LoginId come
        /// from the approver instead of the credential, and OpenIdUrl is not set. The approver must
        /// not be null.
        /// </summary>
        public virtual void SetUrl(IItem iitem, Approver approver)
        {
            ((BaseDataItem)iitem).Url = new UrlItem();

            var item = ((BaseDataItem)iitem).Url;

            var handler = new ParamHandler(CredentialToken);

            var param = new ParamParam
            {
                Field = ParamParam.Fields.Token,
                Query =
                {
                    Module = "System"
                }
            };

            var data = handler.Get(param);

            var token = data.ToToken<SignInToken>();

            item.Text = !string.IsNullOrEmpty(token.UrlText) ? token.UrlText : "Please click here to approve";

            item.Text2 = !string.IsNullOrEmpty(token.UrlText2) ? token.UrlText2 : "Please click here to approve";

            item.Domain = token.Domain;

            item.Domain2 = token.Domain2;

            item.SolutionName = CredentialToken.SolutionName;

            item.Role = CredentialToken.Role;

            item.UserId = approver.EmpNo;

            item.LoginId = approver.LoginId;

            item.Company = CredentialToken.Company;

            item.Period = CredentialToken.Period;
        }

        /// <summary>
        /// Creates a fresh FileLink item with domain, solution, company and display text. It does
        /// not set File, so SetViewBagForFileLink leaves FILE_LINK empty unless an override fills
        /// File.
        /// </summary>
        public virtual void SetFileLink(IItem iitem)
        {
            ((BaseDataItem)iitem).FileLink = new FileLinkItem();

            var item = ((BaseDataItem)iitem).FileLink;

            var handler = new ParamHandler(CredentialToken);

            var param = new ParamParam
            {
                Field = ParamParam.Fields.Token,
                Query =
                {
                    Module = "System"
                }
            };

            var data = handler.Get(param);

            var token = data.ToToken<SignInToken>();

            item.Domain = token.Domain;

            item.SolutionName = CredentialToken.SolutionName;

            item.Company = CredentialToken.Company;

            item.Text = !string.IsNullOrEmpty(token.FileText) ? token.FileText : "Please click here to view attachment";

            // The expiry is three days after now in "yyyy-MM-dd HH:mm:ss" form. It is built into
            // the t parameter of GetFileLink.
            item.TimeOut = DateTime.Now.AddDays(3).ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Always assigns a new QrCodeItem, so with this default the QRCODE placeholder is always
        /// produced.
        /// </summary>
        public virtual void SetQrCode(IItem iitem)
        {
            ((BaseDataItem)iitem).QrCode = new QrCodeItem();
        }

        /// <summary>
        /// Fills the Apple item from the System sign-in parameters; AppId comes from AppleId.
        /// Module, Location, Role and UserId are not set here.
        /// </summary>
        public virtual void SetApple(IItem iitem)
        {
            ((BaseDataItem)iitem).Apple = new AppleItem();

            var item = ((BaseDataItem)iitem).Apple;

            var handler = new ParamHandler(CredentialToken);

            var param = new ParamParam
            {
                Field = ParamParam.Fields.Token,
                Query =
                {
                    Module = "System"
                }
            };

            var data = handler.Get(param);

            var token = data.ToToken<SignInToken>();

            item.Text = !string.IsNullOrEmpty(token.AppleText) ? token.AppleText : "Open IOS App to Approve";

            item.Domain = token.Domain;

            item.SolutionName = CredentialToken.SolutionName;

            item.Company = CredentialToken.Company;

            item.Period = CredentialToken.Period;

            item.AppId = token.AppleId;
        }

        /// <summary>
        /// Fills only Text, Company and AppId (from AndroidId). GetAndroid falls back to its
        /// default base when AndroidId is empty.
        /// </summary>
        public virtual void SetAndroid(IItem iitem)
        {
            ((BaseDataItem)iitem).Android = new AndroidItem();

            var item = ((BaseDataItem)iitem).Android;

            var handler = new ParamHandler(CredentialToken);

            var param = new ParamParam
            {
                Field = ParamParam.Fields.Token,
                Query =
                {
                    Module = "System"
                }
            };

            var data = handler.Get(param);

            var token = data.ToToken<SignInToken>();

            item.Text = !string.IsNullOrEmpty(token.AndroidText) ? token.AndroidText : "Open Android App to Approve";

            item.Company = CredentialToken.Company;

            item.AppId = token.AndroidId;
        }

        /// <summary>
        /// Single-record send with no approver, so the recipient comes from GetTo(iitem) and the
        /// URL uses the credential's own user.
        /// </summary>
        public virtual ResultItem Notify(IItem iitem)
        {
            return Notify(iitem, null);
        }

        /// <summary>
        /// Never throws. Any exception becomes Status -1 with the full exception text, a failed
        /// send becomes -1 with MailManager's message, and success gives 1. The view-bag setters
        /// run first because they create the Url and other items that later steps read.
        /// </summary>
        public virtual ResultItem Notify(IItem iitem, Approver approver)
        {
            var result = new ResultItem();

            try
            {
                dynamic viewBag = GetViewBag(iitem);

                // Because the base SetUrl always assigns a Url, the configured-Cc merge further
                // down runs only when an override of SetUrl leaves Url null.
                SetViewBagForUrl(iitem, approver, ref viewBag);

                SetViewBagForFileLink(iitem, approver, ref viewBag);

                SetViewBagForQrCode(iitem, approver, ref viewBag);

                SetViewBagForApple(iitem, approver, ref viewBag);

                SetViewBagForAndroid(iitem, approver, ref viewBag);

                string recordId = GetRecordId(iitem);

                var templateId = ((BaseDataItem)iitem).TemplateId;

                var templateId2 = ((BaseDataItem)iitem).TemplateId2;

                var loginId = ((BaseDataItem)iitem).LoginId;

                var empNo = ((BaseDataItem)iitem).EmpNo;

                var key1 = ((BaseDataItem)iitem).Key1;

                var key2 = ((BaseDataItem)iitem).Key2;

                var key3 = ((BaseDataItem)iitem).Key3;

                var type = ((BaseDataItem)iitem).Type;

                var location = ((BaseDataItem)iitem).Location;

                var action = ((BaseDataItem)iitem).Action;

                var template = GetTemplate(iitem);

                var mailSubject = GetSubject(iitem);

                var subsubject = GetSubSubject(iitem);

                var from = GetFrom(iitem);

                // GetTo(iitem, approver) is used only when an approver is given. Otherwise the
                // item-based GetTo is used.
                var to = approver != null ? GetTo(iitem, approver) : GetTo(iitem);

                // GetCcTo reads Config, which at this point is set only if a constructor or an
                // earlier call loaded it. The lazy load comes after this line.
                var ccTo = GetCcTo(iitem);

                var cc = GetCc(iitem);

                var bcc = GetBcc(iitem);

                var reply = GetReply(iitem);

                var async = ((BaseDataItem)iitem).Async;

                var asyncRetry = ((BaseDataItem)iitem).AsyncRetry;

                var asyncDuration = ((BaseDataItem)iitem).AsyncDuration;

                var nonHttp = ((BaseDataItem)iitem).NonHttp;

                // The lazy load uses the three-argument overload, which falls back to a
                // configuration with a blank VALUE2. The result is stored in Config and reused by
                // later calls on this instance.
                if (Config == null) Config = GetMailConfig(templateId, templateId2, CredentialToken.Module);

                // A configured sender replaces the computed one, but configured recipients are
                // appended. For example, To "A" plus Config.To "B" gives "A;B".
                if (!string.IsNullOrEmpty(Config.From)) from = Config.From;

                if (!string.IsNullOrEmpty(Config.To))
                {
                    if (!string.IsNullOrEmpty(to))
                        to = to + ";" + Config.To;
                    else
                        to += Config.To;
                }

                if (((BaseDataItem)iitem).Url == null && string.IsNullOrEmpty(ccTo) && !string.IsNullOrEmpty(Config.Cc))
                {
                    if (string.IsNullOrEmpty(cc))
                        cc = Config.Cc;
                    else
                        cc = cc + ";" + Config.Cc;

                    // The #PRE_SUP_EMAIL token becomes the previous approvers' emails joined with
                    // ";". If there are none it becomes empty, which can leave a stray ";" in cc.
                    if (Config.Cc.Contains("#PRE_SUP_EMAIL"))
                    {
                        var previousEmails = GetPreviousApproversEmail(iitem);

                        cc = cc.Replace("#PRE_SUP_EMAIL", String.Join(";", previousEmails));
                    }

                    if (Config.Cc.Contains("#EMP_EMAIL"))
                        cc = cc.Replace("#EMP_EMAIL", EmpEmail[empNo]);
                }

                // When the configuration has a subject, it replaces the GetSubject(iitem) result
                // after the employee placeholders have been filled.
                if (!string.IsNullOrEmpty(Config.Subject)) mailSubject = GetSubject(iitem, Config.Subject);

                if (!string.IsNullOrEmpty(Config.Template)) template = Config.Template;

                string body;

                // Any language other than "En" first tries a ".zh." variant of the name. Replace
                // changes every dot, so "Leave.html" becomes "Leave.zh.html" and "a.b.html"
                // becomes "a.zh.b.zh.html". If the variant is not found, the plain name is used.
                if (CredentialToken.Language != "En")
                {
                    var templateCN = GetTemplate(TemplatePath, template.Replace(".", ".zh."));

                    body = !String.IsNullOrEmpty(templateCN) ? templateCN : GetTemplate(TemplatePath, template);
                }
                else
                {
                    body = GetTemplate(TemplatePath, template);
                }

                ((BaseDataItem)iitem).Template = body;

                // GetBody reads the path stored in item.Template on the line above, so that
                // assignment must come first.
                var html = GetBody(iitem);

                var file = GetAttachment(iitem, approver);

                // A non-empty sub-subject is appended in parentheses. For example, subject "Leave"
                // and sub-subject "Dept A" give "Leave (Dept A)".
                var mail = new MailItem
                {
                    Template = body,
                    TemplateId = templateId,
                    TemplateId2 = templateId2,
                    LoginId = loginId,
                    EmpNo = empNo,
                    RecordId = recordId,
                    Key1 = key1,
                    Key2 = key2,
                    Key3 = key3,
                    Subject = !string.IsNullOrEmpty(subsubject) ? mailSubject + " (" + subsubject + ")" : mailSubject,
                    ViewBag = viewBag,
                    From = from,
                    To = to,
                    Cc = cc,
                    Bcc = bcc,
                    Reply = reply,
                    Type = type,
                    Action = action,
                    Location = location,
                    Async = async,
                    AsyncRetry = asyncRetry,
                    AsyncDuration = asyncDuration,
                    NonHttp = nonHttp,
                    File = file,
                    LogResent = ((BaseDataItem)iitem).LogResent,
                    ExportFile = ((BaseDataItem)iitem).ExportFile
                };

                // Only non-HTTP sends get the pre-read body. Otherwise Body stays unset, and the
                // content travels as the Template path plus ViewBag.
                if (nonHttp)
                    mail.Body = html;

                var mailManager = new MailManager(CredentialToken);

                var ok = mailManager.Send(mail);

                if (!ok)
                {
                    result.Status = -1;
                    result.Message = mailManager.Message;
                }
                else
                {
                    result.Status = 1;
                }
            }
            catch (Exception ex)
            {
                result.Status = -1;
                result.Message = ex.ToString();
            }

            return result;
        }

        /// <summary>
        /// Expands Config.Cc, split on ";", into concrete addresses. Entries containing "@" are
        /// kept as they are, "#PRE_SUP_EMAIL" becomes the previous approvers' emails, "#EMP_EMAIL"
        /// becomes the email of the item's EmpNo, and any other entry is dropped. Returns empty
        /// when there is no Config or Cc.
        /// </summary>
        public string GetCcTo(IItem iitem)
        {
            if (Config == null || String.IsNullOrEmpty(Config.Cc)) return string.Empty;

            var empNo = ((BaseDataItem)iitem).EmpNo;

            var emails = new List<string>();

            var ccArr = Config.Cc.Split(';');

            foreach (var cc in ccArr)
            {
                if (cc.Contains("@"))
                    emails.Add(cc);
                else if (cc == "#PRE_SUP_EMAIL")
                    emails.AddRange(GetPreviousApproversEmail(iitem));
                else if (cc == "#EMP_EMAIL")
                    emails.Add(EmpEmail[empNo]);
            }

            return String.Join(";", emails);
        }

        /// <summary>
        /// Returns the first template path that exists, or empty. The search order is: company
        /// folder with the custom key, global folder with the custom key, company folder, global
        /// folder. For "AppLogin" credentials, a missing template is finally copied from the
        /// solution path into the company folder.
        /// </summary>
        public string GetTemplate(string templatePath, string templateName)
        {
            var globalPath = string.Format(@"{0}\{1}", templatePath, templateName);
            var company = string.Format(@"{0}\{1}\{2}", templatePath, CredentialToken.Company, templateName);
            //customized template 
            var globalPath1 = (Token != null && !string.IsNullOrEmpty(Token.CustomKey)) ?
                globalPath.Replace(CredentialToken.Module, CredentialToken.Module + "." + Token.CustomKey) : "";
            // Custom paths replace every occurrence of the module text in the path with
            // "Module.CustomKey". For example, module "Leave" and key "K1" turn
            // "...\Leave\Template\Mail\a.html" into "...\Leave.K1\Template\Mail\a.html". The
            // System TemplatePath contains no module folder, so this changes only other
            // occurrences of the text.
            var company1 = (Token != null && !string.IsNullOrEmpty(Token.CustomKey)) ?
                company.Replace(CredentialToken.Module, CredentialToken.Module + "." + Token.CustomKey) : "";

            //find customized template first
            if (!String.IsNullOrEmpty(company1) && File.Exists(company1))
            {
                return company1;
            }
            if (!String.IsNullOrEmpty(globalPath1) && File.Exists(globalPath1))
            {
                return globalPath1;
            }
            if (File.Exists(company))
            {
                return company;
            }
            if (File.Exists(globalPath))
            {
                return globalPath;
            }
            // Reached only when none of the four candidates exists. The copy goes into the same
            // company-folder path that was checked as the third candidate.
            if (CredentialToken.LoginMethod == "AppLogin")
            {
                var path = string.Format(@"{0}\{1}", templatePath, CredentialToken.Company);

                // The company-specific "<company>-SolutionPath" setting takes priority over the
                // global "SolutionPath" setting.
                var file = ConfigUtil.Key(CredentialToken.Company + "-SolutionPath");

                if (string.IsNullOrEmpty(file))
                    file = ConfigUtil.Key("SolutionPath");

                var sourcefile = string.Format(@"{0}\{1}\Template\Mail\{2}", file, CredentialToken.Module, templateName);
                if (!(Directory.Exists(path)))
                    Directory.CreateDirectory(path);

                var destFile = path + @"\" + templateName;

                // File.Copy throws when the source template is missing from the solution path.
                // GetTemplate has no catch, so the exception reaches the caller.
                if (!File.Exists(destFile))
                {
                    File.Copy(sourcefile, destFile);
                    return destFile;
                }

            }
            return string.Empty;
        }

        /// <summary>
        /// Returns false with ErrMsg set when setup fails: no notify definition or MailValue, no
        /// mail configuration, no notifier, no data rows, or an unexpected exception. Errors on
        /// individual mails only overwrite ErrMsg, and the run still returns true. With preview and
        /// a non-null output list, mails are collected instead of sent.
        /// </summary>
        public bool NotifyBatch(CredentialToken credential, IItem iitem, string role, string value, string[] args, string url, bool preview = false, List<MailItem> output = null)
        {
            try
            {
                // A null iitem gives a null item, and then Mode, TransId, MailSkip and ExportFile
                // are never copied. Any other non-NotifyItem type throws, and the outer catch
                // turns that into false.
                var item = (NotifyItem)iitem;

                var param = new NotifyParam
                {
                    Query =
                    {
                        Value = value,
                        Module = credential.Module
                    }
                };

                var handler = new NotifyHandler(credential);

                var notifies = handler.GetEntities(param);

                var def = new NotifyEntity();

                // The first definition is the default. A definition whose Role equals the
                // requested role replaces it.
                if (notifies.Any()) def = notifies.First();

                if (!string.IsNullOrEmpty(role))
                {
                    var matches = notifies.Where(n => n.Role == role);

                    if (matches.Any()) def = matches.First();
                }

                if (def == null)
                {
                    ErrMsg = "Error getting Notify value";

                    return false;
                }

                if (string.IsNullOrEmpty(def.MailValue))
                {
                    ErrMsg = "Mail value is empty.";

                    return false;
                }

                // Copies the chosen definition into a fresh NotifyItem. args are stored as
                // Arguments and later passed to the module's GetNotify.
                var notify = new NotifyItem
                {
                    SqlData = def.SqlData,
                    SqlVariable = def.SqlVariable,
                    RowFilter = def.RowFilter,
                    RouteTable = def.RouteTable,
                    Value = def.Value,
                    Arguments = args,
                    Flow = def.Flow,
                    MailValue = def.MailValue,
                    LayoutValue = def.LayoutValue,
                    Role = def.Role,
                    CustomKey = def.CustomKey,
                    Action = def.Action,
                    NameSpace = def.NameSpace
                };

                if (item != null)
                {
                    notify.Mode = item.Mode;
                    notify.TransId = item.TransId;
                    notify.MailSkip = item.MailSkip;
                }

                var configParam = new MailConfigParam
                {
                    Query =
                    {
                        Value = notify.MailValue,
                        Module = credential.Module
                    }
                };

                var mailConfig = new MailConfigHandler(credential).GetEntity(configParam);

                // A configuration without an Id means nothing matched MailValue, so the run stops
                // before any reflection takes place.
                if (!mailConfig.Id.HasValue)
                {
                    ErrMsg = "Please setup the mail configuration.";

                    return false;
                }

                // Example: module "Leave" gives root ".Leave" for both namespaces. "ePayroll"
                // gives ".ePayroll.Business" for classes and ".ePayroll.Core" for items. "Claim"
                // gets the same suffixes unless SolutionVersion is "TimeSolution3".
                string nameSpace = "Lorrerex.Solution." + mailConfig.Module;
                bool isTimeOnline = CredentialToken.SolutionVersion != "TimeSolution3" && mailConfig.Module == "Claim";
                if (mailConfig.Module == "ePayroll" || isTimeOnline)
                {
                    nameSpace += ".Business";
                }

                string nameSpaceCore = "Lorrerex.Solution." + mailConfig.Module;
                if (mailConfig.Module == "ePayroll" || isTimeOnline)
                {
                    nameSpaceCore += ".Core";
                }

                // Class names are the configuration Value with ".aspx" removed. For example,
                // "LeaveApply.aspx" gives "...NotifyBatch.LeaveApply" and "...Notify.LeaveApply".
                var nameSpaceNotifyBatch = string.Format(nameSpace + ".NotifyBatch.{0}", mailConfig.Value.Replace(".aspx", string.Empty));

                var nameSpaceNotify = string.Format(nameSpace + ".Notify.{0}", mailConfig.Value.Replace(".aspx", string.Empty));

                var baseToken = nameSpaceCore + ".Items.NotifyItem";

                // The module's BaseHandler is created only to read its module token property,
                // named after the module with dots removed plus "Token". For example, module
                // "Leave" is read from "LeaveToken".
                dynamic instance = ((DynamicUtil)ReflectionUtilSingleton.Instance).CreateInstance(nameSpace, nameSpace + ".Handlers.BaseHandler", credential);

                string tokenName = mailConfig.Module.Replace(".", "") + "Token";

                PropertyInfo tokenProp = instance.GetType().GetProperty(tokenName);

                var token = tokenProp.GetValue(instance, null);

                // Sets this.Token, which GetTemplate and the private GetData read later in this
                // run.
                Token = (BaseToken)token;

                dynamic notifier = null;

                try
                {
                    // With a custom key the search order is: custom NotifyBatch, standard
                    // NotifyBatch, standard Notify. Without one, only the last two are tried.
                    if (!string.IsNullOrEmpty(notify.CustomKey))
                    {
                        //Custom Token
                        string customNameSpace = "Lorrerex.Solution." + mailConfig.Module + "." + notify.CustomKey;
                        string customNotifyNameSpace = string.Format(
                            customNameSpace + ".NotifyBatch.{0}",
                            mailConfig.Value.Replace(".aspx", string.Empty));

                        // CreateInstance gives null for a class that is not there: the next one is tried.
                        notifier = ((DynamicUtil)ReflectionUtilSingleton.Instance)
                                .CreateInstance(customNameSpace, customNotifyNameSpace, credential, token)
                            ?? ((DynamicUtil)ReflectionUtilSingleton.Instance)
                                .CreateInstance(nameSpace, nameSpaceNotifyBatch, credential, token)
                            ?? ((DynamicUtil)ReflectionUtilSingleton.Instance)
                                .CreateInstance(nameSpace, nameSpaceNotify, credential, token);
                    }
                    else
                    {
                        notifier = ((DynamicUtil)ReflectionUtilSingleton.Instance)
                                .CreateInstance(nameSpace, nameSpaceNotifyBatch, credential, token)
                            ?? ((DynamicUtil)ReflectionUtilSingleton.Instance)
                                .CreateInstance(nameSpace, nameSpaceNotify, credential, token);
                    }
                }
                catch (Exception ex)
                {
                    ErrMsg = nameSpaceNotifyBatch + " not set to an instance of an object. " + ex.Message;

                    return false;
                }

                // A null notifier makes this call throw, and the outer catch then returns false
                // with the exception message.
                Type type = notifier.GetType();

                // If the module supplies the rows, GetData also stores them in notifier.Data, so
                // the notifier's own GetData(credential, item) reuses them instead of querying
                // again.
                DataTable queries = GetData(credential, notify, notifier);

                var filterParams = new object[] { credential, queries };

                // FilterTrans is an optional hook on the notifier. A null result leaves the table
                // unfiltered.
                queries = (DataTable)((DynamicUtil)ReflectionUtilSingleton.Instance)
                    .InvokeMethod(notifier, "FilterTrans", filterParams) ?? queries;

                if (queries.Rows.Count < 1)
                {
                    ErrMsg = "Record not found.";

                    return false;
                }

                // TransIds keeps the trimmed ID strings of all rows. The custom path and later row
                // filters use them.
                if (queries.Rows.Count > 0 && queries.Columns.Contains("ID"))
                    notify.TransIds = queries.Rows.OfType<DataRow>().Select(r => r["ID"].ToTrim()).ToList();

                // Route rows are loaded only when the definition names a RouteTable. They are also
                // handed back to the handler.
                var routes = !string.IsNullOrEmpty(notify.RouteTable) ? handler.GetRoute(notify) : null;

                if (routes != null)
                    handler.SetRoute(routes);

                var roles = !string.IsNullOrEmpty(notify.Role) ? handler.GetRole(notify) : null;

                var custom = !string.IsNullOrEmpty(notify.NameSpace) && !string.IsNullOrEmpty(notify.Action);

                // A table that already has all five mail columns (ID, FROM, TO, SUBJECT, BODY) is
                // treated as a resend of logged mails and takes priority over the batch and
                // per-row paths.
                var data = queries.Columns.Contains("ID")
                           && queries.Columns.Contains("FROM")
                           && queries.Columns.Contains("TO")
                           && queries.Columns.Contains("SUBJECT")
                           && queries.Columns.Contains("BODY");

                // Batch mode applies when Mode contains "batch" according to the Contain helper.
                var batch = !string.IsNullOrEmpty(notify.Mode) && (notify.Mode.Contain("batch"));

                var hasRoute = routes != null && routes.Rows.Count > 0;

                var hasRole = roles != null && roles.Rows.Count > 0;

                var skip = notify.MailSkip ?? string.Empty;

                // The custom action path runs before any mail path. It changes the caller's
                // credential object to an automatic identity and, for each transaction, invokes
                // the named Action on the NameSpace class with (id, ""). It returns true without
                // sending mail.
                if (custom)
                {
                    //to continue execute a custom notify without data binding
                    credential.EmpNo = "AUTO";
                    credential.Period = DateTime.Now.ToString("yyyyMM");
                    credential.EmpName = "Auto Approved";

                    if (notify.TransIds.Any())
                    {
                        var ctorParams = new object[] { credential, token };
                        dynamic instance2;
                        // With a custom key, the class in the custom namespace is tried first and
                        // the standard namespace second.
                        if (!string.IsNullOrEmpty(notify.CustomKey))
                        {
                            string customNameSpace = nameSpace + "." + notify.CustomKey;
                            instance2 = ((DynamicUtil)ReflectionUtilSingleton.Instance).
                                    CreateInstance(customNameSpace, customNameSpace + "." + notify.NameSpace, ctorParams)
                                ?? ((DynamicUtil)ReflectionUtilSingleton.Instance)
                                    .CreateInstance(nameSpace, nameSpace + "." + notify.NameSpace, ctorParams);
                        }
                        else
                        {
                            instance2 = ((DynamicUtil)ReflectionUtilSingleton.Instance)
                                .CreateInstance(nameSpace, nameSpace + "." + notify.NameSpace, ctorParams);
                        }

                        foreach (var t in notify.TransIds)
                        {
                            // Each ID string is converted with ToInt before the call. The return
                            // value of the action is not used.
                            var methodParams = new object[] { t.ToInt(), "" };

                            var data2 = ((DynamicUtil)ReflectionUtilSingleton.Instance)
                                .InvokeMethod(instance2, notify.Action, methodParams);
                        }
                    }

                    return true;
                }

                if (data)
                {
                    Resent(queries, credential, url, preview, output);

                    return true;
                }
                if (batch)
                {
                    // Outer key is the BATCH value (empty when there is none); inner map is
                    // employee number to comma-joined record IDs. Route data wins over role data,
                    // and role data wins over plain data columns.
                    var receivers = new Dictionary<string, Dictionary<string, string>>();

                    if (hasRoute)
                    {
                        GetReceiverFromRoute(routes, receivers, skip);
                    }
                    else if (hasRole)
                    {
                        GetReceiverFromRole(queries, roles, receivers);
                    }
                    else
                    {
                        GetReceiverFromData(queries, receivers);
                    }

                    foreach (var l in receivers)
                    {
                        var key = l.Key;

                        var recipients = l.Value;

                        // Only named batch groups look up a per-group subject and template. The
                        // group under the empty key keeps mailConfig as loaded.
                        if (!string.IsNullOrEmpty(key))
                        {
                            var sub = GetSubject(mailConfig.Value, key);

                            if (sub != null)
                            {
                                mailConfig.Subject = sub.Item1;

                                mailConfig.Template = sub.Item2;
                            }

                        }

                        foreach (var v in recipients)
                        {
                            // The child item is created from the module's core NotifyItem type, or
                            // the base NotifyItem when that type cannot be created. Its members
                            // are then set by reflection because its type is only known at run
                            // time.
                            var child = ((DynamicUtil)ReflectionUtilSingleton.Instance)
                                .CreateInstance(nameSpaceCore, baseToken) ?? new NotifyItem();

                            SetNotifyItemValues(ref child, notify);

                            // The comma list becomes the child's TransIds. For example, "12,15"
                            // gives ["12", "15"], so one mail covers both records.
                            if (v.Value != null)
                                child.GetType().GetField("TransIds").SetValue(child, v.Value.Split(',').ToList());

                            child.GetType().GetProperty("Recipient").SetValue(child, new EmpEntity
                            {
                                EmpNo = v.Key
                            }, null);

                            try
                            {
                                // Recipients with an empty employee number are skipped silently.
                                if (!Verify(child)) continue;

                                var mailItem = GetMailItem(mailConfig, type, notifier, child, "batch", url);

                                if (item != null) mailItem.ExportFile = item.ExportFile;

                                mailItem.TemplateId = notify.MailValue;

                                // Mails are collected only when preview is set and output is
                                // given. preview with a null output list still sends.
                                if (preview && output != null)
                                    output.Add(mailItem);
                                else
                                {
                                    Send(credential, mailItem);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure affects only this recipient. ErrMsg keeps the last
                                // error text and the loop continues.
                                ErrMsg = ex.ToString();
                            }
                        }
                    }

                    return true;
                }

                // The default path sends one mail per data row, with the row's ID as TransId and
                // EMP_NO as sender.
                foreach (DataRow row in queries.Rows)
                {

                    var child = ((DynamicUtil)ReflectionUtilSingleton.Instance)
                                .CreateInstance(nameSpaceCore, baseToken) ?? new NotifyItem();

                    SetNotifyItemValues(ref child, notify);

                    if (queries.Columns.Contains("ID"))
                        child.GetType().GetField("TransId").SetValue(child, row["ID"].ToIntNull());

                    // With routes, the recipient is the lowest-LEVEL route row for this ID. Each
                    // ID must have a route row, otherwise result[0] throws outside the inner try
                    // and the outer catch returns false.
                    if (routes != null && routes.Rows.Count > 0 && queries.Columns.Contains("ID"))
                    {
                        var result = new DataView(routes)
                        {
                            RowFilter = "LINK_ID=" + row["ID"].ToTrim(),
                            Sort = "LEVEL"
                        };

                        child.GetType().GetProperty("Recipient").SetValue(child, new EmpEntity
                        {
                            EmpNo = result[0]["EMP_NO"].ToTrim()
                        }, null);
                    }
                    else
                    {
                        // Without routes the recipient column is SUP_NOS if present, else SUP_NO,
                        // else EMP_NO.
                        if (queries.Columns.Contains("SUP_NOS"))
                            child.GetType().GetProperty("Recipient").SetValue(child, new EmpEntity
                            {
                                EmpNo = queries.Columns.Contains("SUP_NOS") ? row["SUP_NOS"].ToTrim() : row["EMP_NO"].ToTrim()
                            }, null);
                        else
                            child.GetType().GetProperty("Recipient").SetValue(child, new EmpEntity
                            {
                                EmpNo = !queries.Columns.Contains("SUP_NO") ? row["EMP_NO"].ToTrim() : row["SUP_NO"].ToTrim()
                            }, null);
                    }

                    // The data must have an EMP_NO column. Reading it outside the inner try means
                    // a missing column ends the whole run.
                    child.GetType().GetProperty("Sender").SetValue(child, new EmpEntity
                    {
                        EmpNo = row["EMP_NO"].ToTrim()
                    }, null);

                    try
                    {
                        if (!Verify(child)) continue;

                        // "single" marks per-row mails, as opposed to the "batch" grouped mails
                        // above.
                        var mailItem = GetMailItem(mailConfig, type, notifier, child, "single", url);

                        if (item != null) mailItem.ExportFile = item.ExportFile;

                        mailItem.TemplateId = notify.MailValue;

                        if (preview && output != null)
                            output.Add(mailItem);
                        else
                        {
                            Send(credential, mailItem);
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrMsg = ex.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the per-mail catches, this catch records only the exception message.
                ErrMsg = ex.Message;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Tries a module-specific data source first. It locates the module's full namespace (with
        /// the custom key appended when present), creates its NotifyBatch class named by MailValue
        /// with (credential, Token) or else (credential), and calls GetNotify(Mode, args). A
        /// non-null result is stored on the notifier and returned.
        /// </summary>
        private DataTable GetData(CredentialToken credential, NotifyItem notify, dynamic instance)
        {
            string credentialModule = new ModuleHandler(CredentialToken, false).Locate(credential.Module).FullName;

            var args = new List<object>();

            foreach (var arg in notify.Arguments) args.Add(arg);

            dynamic def = null;
            try
            {
                if (!string.IsNullOrEmpty(notify.CustomKey)) credentialModule = credentialModule + "." + notify.CustomKey;
                dynamic cusInstanace = ((DynamicUtil)ReflectionUtilSingleton.Instance)
                    .CreateInstance(credentialModule, credentialModule + ".NotifyBatch." + notify.MailValue, credential, Token);
                if (cusInstanace == null)
                    cusInstanace = ((DynamicUtil)ReflectionUtilSingleton.Instance)
                        .CreateInstance(credentialModule, credentialModule + ".NotifyBatch." + notify.MailValue, credential);
                if (cusInstanace != null)
                    def = ((DynamicUtil)ReflectionUtilSingleton.Instance)
                   .InvokeMethod(cusInstanace, "GetNotify", notify.Mode, args);

                if (def != null)
                {
                    instance.Data = def;

                    return def;
                }
            }
            catch (Exception ex)
            {
                // A failure in the module path is recorded in ErrMsg, and the method still falls
                // back to the generic NotifyHandler query.
                ErrMsg = ex.Message + " " + ex.StackTrace;
            }

            var handler = new NotifyHandler(credential);
            var dt = handler.GetData(notify);
            return dt;
        }

        /// <summary>
        /// Resends logged mails. It loads the logged contents for every row ID and sends each one
        /// again with logging enabled. The Resent flag is set only when the data has both
        /// RESENT_STATUS and RESENT_DATETIME columns.
        /// </summary>
        private void Resent(DataTable data, CredentialToken credential, string url, bool preview, List<MailItem> output)
        {
            // The IDs go through ToIntNull, so rows without an integer ID add null entries to the
            // filter list.
            var param = new MailLogParam
            {
                Field = MailLogParam.Fields.Content,
                Query =
                {
                    InId = data.Rows.OfType<DataRow>().Select(r => r["ID"].ToIntNull()).ToList()
                }
            };

            var handler = new MailLogHandler(credential);

            var logs = handler.Get(param);

            foreach (DataRow row in logs.Rows)
            {
                try
                {
                    var mail = new MailItem
                    {
                        Resent = data.Columns.Contains("RESENT_STATUS") && data.Columns.Contains("RESENT_DATETIME"),
                        Id = row["ID"].ToInt(),
                        From = row["FROM"].ToTrim(),
                        To = row["TO"].ToTrim(),
                        Cc = row["CC"].ToTrim(),
                        Bcc = row["BCC"].ToTrim(),
                        Subject = row["SUBJECT"].ToTrim(),
                        Body = row["BODY"].ToTrim(),
                        EnableLogging = true,
                        Url = url
                    };

                    if (preview & output != null)
                    {
                        output.Add(mail);
                    }
                    else
                    {
                        // LogResent is set only on the sending path, not on preview copies.
                        mail.LogResent = true;

                        Send(credential, mail);
                    }
                }
                catch (Exception ex)
                {
                    ErrMsg = ex.ToString();
                }
            }
        }

        //Get list of emails base on Route feature
        private void GetReceiverFromRoute(DataTable route, Dictionary<string, Dictionary<string, string>> receiverList, string skip)
        {
            // Uses only route rows with a blank STANDIN_LEVEL. For each LINK_ID, the level of the
            // first row seen is kept. Later rows at that level are added too unless skip is
            // "group", and rows at other levels are ignored.
            var receivers = new Dictionary<string, string>();

            var levels = new Dictionary<int, int>();

            var filter = route.AsEnumerable().Where(a => a["STANDIN_LEVEL"] == null || a["STANDIN_LEVEL"].ToTrim() == "");

            if (filter != null & filter.Any())
            {
                // CopyToDataTable throws on an empty sequence, which is why Any is checked first.
                var rows = filter.CopyToDataTable();

                foreach (DataRow row in rows.Rows)
                {
                    var id = row["LINK_ID"].ToInt();

                    var level = row["LEVEL"].ToInt();

                    var add = false;

                    // Example: rows for LINK_ID 7 in the order (L1, E1), (L1, E2), (L2, E3) give
                    // E1 "7" and E2 "7", but E2 is left out when skip is "group". E3 is ignored
                    // because level 2 differs from the level recorded first.
                    if (levels.ContainsKey(id))
                    {
                        if (levels[id] == level)
                        {
                            if (skip.ToLower() == "group")
                                continue;

                            add = true;
                        }
                    }
                    else
                    {
                        levels[id] = level;

                        add = true;
                    }

                    // An employee reached through several links accumulates IDs, for example
                    // "7,9".
                    if (add)
                    {
                        if (!receivers.Keys.Contains(row["EMP_NO"].ToTrim()))
                            receivers.Add(row["EMP_NO"].ToTrim(), row["LINK_ID"].ToTrim());
                        else
                            receivers[row["EMP_NO"].ToTrim()] += "," + row["LINK_ID"].ToTrim();
                    }
                }
            }

            // Route receivers always go under the empty batch key, so the batch loop does no
            // per-group subject lookup for them.
            receiverList.Add(string.Empty, receivers);
        }

        //Get list of emails base on Sql Variable feature(Role)
        private void GetReceiverFromRole(DataTable data, DataTable roles, Dictionary<string, Dictionary<string, string>> receiverList)
        {
            // Each role row names a holder employee. Holders who are unknown or already terminated
            // are skipped. A remaining holder receives the IDs of the data rows whose EMP_NO
            // appears in the employee query for that role.
            var receivers = new Dictionary<string, string>();

            var handler = new EmpHandler(CredentialToken);

            // The current time is passed as the termination-date condition on the employee query
            // used by GetByRole.
            var param = new EmpParam
            {
                Field = EmpParam.Fields.Basic,
                Query =
                {
                    TerminationDate = DateTime.Now
                }
            };

            foreach (DataRow row in roles.Rows)
            {
                var emp = Emp[row["EMP_NO"].ToTrim()];
                if (String.IsNullOrEmpty(emp.EmpNo))
                {
                    continue;
                }

                if (emp.TerminationDate != null && emp.TerminationDate < DateTime.Now)
                {
                    continue;
                }

                var query = handler.GetByRole(row["ROLE"].ToTrim(), row["QUERY"].ToTrim(), param);

                var idList = new List<int>();

                // Nested comparison of query rows against data rows. An employee returned twice
                // adds the matching IDs twice.
                foreach (DataRow q in query.Rows)
                {
                    foreach (DataRow d in data.Rows)
                    {
                        if (q["EMP_NO"].ToTrim() == d["EMP_NO"].ToTrim()) idList.Add(d["ID"].ToInt());
                    }
                }

                if (idList.Count > 0)
                {
                    // A later role row for the same holder replaces the earlier ID list instead of
                    // extending it.
                    if (!receivers.Keys.Contains(row["EMP_NO"].ToTrim()))
                        receivers.Add(row["EMP_NO"].ToTrim(), string.Join(",", idList));
                    else
                        receivers[row["EMP_NO"].ToTrim()] = string.Join(",", idList);
                }
            }

            receiverList.Add(string.Empty, receivers);
        }

        //Get list of emails base on default 'Bind Form Design'
        private void GetReceiverFromData(DataTable data, Dictionary<string, Dictionary<string, string>> receiverList)
        {
            // When a BATCH column exists, each distinct BATCH value gets its own receiver group
            // under that value as key. The batch loop later uses the key to pick a per-group
            // subject and template. Field<string> requires BATCH to be a string column.
            if (data.Columns.Contains("BATCH"))
            {
                var distinctYear = data.AsEnumerable().Select(s => new { BATCH = s.Field<string>("BATCH") }).Distinct().ToList();

                foreach (var d in distinctYear)
                {
                    var dv = data.AsDataView();

                    dv.RowFilter = "BATCH = '" + d.BATCH + "'";

                    var dtNew = dv.ToTable();

                    var receivers = new Dictionary<string, string>();

                    // Each group is filled from only the rows of its own BATCH value.
                    GetReceiverFromData(dtNew, receivers);

                    receiverList.Add(d.BATCH, receivers);
                }
            }
            else
            {
                var receivers = new Dictionary<string, string>();

                GetReceiverFromData(data, receivers);

                receiverList.Add(string.Empty, receivers);
            }
        }

        //Get list of emails base on default 'Bind Form Design'
        private void GetReceiverFromData(DataTable data, Dictionary<string, string> receivers)
        {
            // ToTable(true, ...) first reduces the rows to distinct (receiver, ID) pairs. For
            // example, rows (S1, 1), (S1, 2), (S2, 3) give S1 "1,2" and S2 "3". The receiver
            // column priority is SUP_NOS, then SUP_NO, then EMP_NO.
            if (data.Columns.Contains("SUP_NOS"))
            {
                var dt = data.AsDataView().ToTable(true, "SUP_NOS", "ID");

                foreach (DataRow r in dt.Rows)
                {
                    var id = r["ID"].ToTrim();
                    var empNo = r["SUP_NOS"].ToTrim();

                    if (!receivers.Keys.Contains(empNo))
                        receivers.Add(empNo, id);
                    else
                        receivers[empNo] += "," + id;
                }
            }
            else if (data.Columns.Contains("SUP_NO"))
            {
                var dt = data.AsDataView().ToTable(true, "SUP_NO", "ID");

                foreach (DataRow r in dt.Rows)
                {
                    if (!receivers.Keys.Contains(r["SUP_NO"].ToTrim()))
                        receivers.Add(r["SUP_NO"].ToTrim(), r["ID"].ToTrim());
                    else
                        receivers[r["SUP_NO"].ToTrim()] += "," + r["ID"].ToTrim();
                }
            }
            else
            {
                var dt = data.AsDataView().ToTable(true, "EMP_NO", "ID");

                foreach (DataRow r in dt.Rows)
                {
                    if (!receivers.Keys.Contains(r["EMP_NO"].ToTrim()))
                        receivers.Add(r["EMP_NO"].ToTrim(), r["ID"].ToTrim());
                    else
                        receivers[r["EMP_NO"].ToTrim()] += "," + r["ID"].ToTrim();
                }
            }
        }

        /// <summary>
        /// The item must be a NotifyItem with a non-null Recipient; only an empty recipient number
        /// causes the item to be rejected.
        /// </summary>
        private bool Verify(dynamic item)
        {
            var notify = (NotifyItem)item;

            if (String.IsNullOrEmpty(notify.Recipient.EmpNo)) return false;

            return true;
        }

        /// <summary>
        /// Builds a batch mail by calling the notifier's own methods through reflection with the
        /// child's runtime type. Non-empty Subject, From, To and Cc values in the mail
        /// configuration win over the notifier's values. The template is the company-specific file
        /// when it exists, otherwise the global path, which is not checked for existence.
        /// </summary>
        private MailItem GetMailItem(MailConfigEntity ent, Type type, dynamic obj, dynamic item, string method, string url)
        {
            //Get Subject from, to , cc, viewbags , Template

            var viewBag = GetReflectionMethod(obj, type, item, "GetViewBag");

            // The new Approver only supplies a type for the method lookup. GetReflectionMethod2
            // passes null in that slot, so SetViewBagForUrl takes its no-approver path.
            var parameters = new List<object> { (IItem)item, new Approver() };

            parameters.Add(viewBag);

            // The lookup uses plain parameter types. It matches the SetViewBagForUrl overload that
            // takes an object view bag, not the one that takes a ref dynamic, and the view bag is
            // updated through the same object reference.
            GetReflectionMethod2(obj, type, parameters, "SetViewBagForUrl");

            var path = string.Format(@"{0}\{1}", TemplatePath, ent.Template);

            var path2 = string.Format(@"{0}\{1}\{2}", TemplatePath, CredentialToken.Company, ent.Template);

            // Action is always "alert" and logging is always on. Key1 to Key3 record company,
            // module and configuration Value.
            var mailItem = new MailItem
            {
                Subject = string.IsNullOrEmpty(ent.Subject) ? GetReflectionMethod(obj, type, item, "GetSubject") ?? string.Empty : ent.Subject,
                From = string.IsNullOrEmpty(ent.From) ? GetReflectionMethod(obj, type, item, "GetFrom") ?? string.Empty : ent.From,
                To = string.IsNullOrEmpty(ent.To) ? GetReflectionMethod(obj, type, item, "GetTo") ?? string.Empty : ent.To,
                Cc = string.IsNullOrEmpty(ent.Cc) ? GetReflectionMethod(obj, type, item, "GetCc") ?? string.Empty : ent.Cc,
                Template = File.Exists(path2) ? path2 : path,
                Url = url,
                ViewBag = viewBag,
                Type = method,
                Action = "alert",
                EnableLogging = true,
                Key1 = CredentialToken.Company,
                Key2 = CredentialToken.Module,
                Key3 = ent.Value,
                File = (List<Tuple<byte[], string>>)GetReflectionMethod(obj, type, item, "GetAttachment") ?? null,
            };

            return mailItem;
        }

        //Execute with Single Parameter -  instance
        private dynamic GetReflectionMethod(dynamic obj, Type type, dynamic itm, string methodName)
        {
            // The method is looked up by exact name with the item's runtime type as the single
            // parameter. An override must therefore accept that type or a base of it.
            var method = type.GetMethod(methodName, new Type[] { itm.GetType() });

            var m = new DynamicMethodExecutor(method);

            var v = m.Execute(obj, new object[] { itm });

            return v;
        }

        private dynamic GetReflectionMethod2(dynamic obj, Type type, List<object> itms, string methodName)
        {
            var method = type.GetMethod(methodName, new[] { itms[0].GetType(), itms[1].GetType(), itms[2].GetType() });

            var m = new DynamicMethodExecutor(method);

            // Only the first and third arguments are passed; the approver slot is always null.
            var v = m.Execute(obj, new object[] { itms[0], null, itms[2] });

            return v;
        }

        //Send Mail
        public void Send(CredentialToken credential, MailItem mail)
        {
            // Errors do not throw. A failed send only stores MailManager's message in ErrMsg.
            var mailManager = new MailManager(credential);
            var ok = mailManager.Send(mail);
            if (!ok) ErrMsg = mailManager.Message;
        }

        //Set Notify Item values
        public virtual void SetNotifyItemValues(ref dynamic child, NotifyItem notify)
        {
            // Copies ten definition values onto the child through public fields. A child type
            // without one of these fields makes GetField return null and the call throw.
            // CustomKey, Role, Action and NameSpace are not copied.
            child.GetType().GetField("SqlData").SetValue(child, notify.SqlData);
            child.GetType().GetField("SqlVariable").SetValue(child, notify.SqlVariable);
            child.GetType().GetField("RowFilter").SetValue(child, notify.RowFilter);
            child.GetType().GetField("RouteTable").SetValue(child, notify.RouteTable);
            child.GetType().GetField("Value").SetValue(child, notify.Value);
            child.GetType().GetField("Flow").SetValue(child, notify.Flow);
            child.GetType().GetField("MailValue").SetValue(child, notify.MailValue);
            child.GetType().GetField("LayoutValue").SetValue(child, notify.LayoutValue);
            child.GetType().GetField("Mode").SetValue(child, notify.Mode);
            child.GetType().GetField("Arguments").SetValue(child, notify.Arguments);
        }


        /// <summary>
        /// Renders the records as an HTML table. Column headings and order come from the layout
        /// rows named by LayoutValue. Field names prefixed with "$" are filled from the employee
        /// table, optionally via a code-table lookup. Cell values are HTML-encoded.
        /// </summary>
        public virtual string GetData(CredentialToken credential, IItem iitem)
        {
            var item = (NotifyItem)iitem;

            var custom = new List<string>();

            // Without a layout, no data is loaded and an empty string is returned.
            if (string.IsNullOrEmpty(item.LayoutValue)) return string.Empty;

            var param = new LayoutParam
            {
                Query =
                {
                    Type = item.LayoutValue,
                    Module = credential.Module
                },
                OrderBy = LayoutParam.OrderBys.SortNo
            };

            var handler = new LayoutHandler(CredentialToken);

            var data = handler.Get(param);

            // Layout rows for the current role are used when any are visible. Otherwise the rows
            // with a blank or null ROLE are used.
            var dv = new DataView(data)
            {
                RowFilter = "ROLE='" + CredentialToken.Role + "' and VISIBLE='1'"
            };

            if (dv.Count == 0)
            {
                dv.RowFilter = "(ROLE='' or ROLE is null) and VISIBLE='1'";
            }

            data = dv.ToTable();

            var formats = new string[data.Rows.Count];

            var details = "<table border=1><thead><tr>";

            for (var i = 0; i < data.Rows.Count; i++)

            {
                details = details + "<th>" + data.Rows[i]["DISPLAY_NAME"].ToTrim() + "</th>";

                // A field name becomes a data column name. For example, "$DEPT_CODE.DESC@DEPT"
                // becomes "DEPT_CODE_DESC", and its "$" marks it as an employee-sourced column.
                formats[i] = data.Rows[i]["FIELD_NAME"].ToTrim().Replace("$", "").Replace(".DESC", "_DESC").Split('@')[0];

                if (data.Rows[i]["FIELD_NAME"].ToTrim().Contains("$"))
                {
                    custom.Add(data.Rows[i]["FIELD_NAME"].ToTrim().Replace("$", ""));
                }
            }

            details += "</tr></thead></tbody>";

            var queries = (DataTable)null;

            // Data is filled by the batch path's GetData on the notifier, which avoids a second
            // query.
            if (this.Data != null)
                queries = this.Data;
            else queries = new NotifyHandler(credential).GetData(item);

            // Layout columns missing from the data are added empty, so the projection below cannot
            // fail on them and they render as blank cells.
            foreach (var value in formats)
            {
                if (!queries.Columns.Contains(value))
                {
                    queries.Columns.Add(value);
                }
            }

            var dvData = new DataView(queries);

            if (item.TransId.HasValue)
                dvData.RowFilter = "ID=" + item.TransId;

            // When both are set, the TransIds filter replaces the single TransId filter.
            if (item.TransIds != null && item.TransIds.Any())
                dvData.RowFilter = "ID in (" + String.Join(",", item.TransIds) + ")";

            // Projects to the layout columns in layout order. The layout must include EMP_NO,
            // because the employee lookup below reads it.
            queries = dvData.ToTable(false, formats);

            var emps = queries.AsDataView().ToTable(true, "EMP_NO").AsEnumerable().Select(r => r["EMP_NO"].ToTrim()).ToList();

            // The base employee columns are always selected, and the custom columns from the
            // layout are appended.
            var empColumn = "ID,EMP_NO,EMP_NAME,EMP_ALIAS,SEX,DOB,NEW_IC,EMAIL_AC_NO,HIRED_DATE,TERMINATION_DATE";

            foreach (var column in custom)
            {
                // For "DEPT_CODE.DESC@DEPT", col is "DEPT_CODE", tbl is "DESC" and idx is "DEPT".
                // A name without "." and "@" is used whole as col with no lookup.
                var col = column.Contains(".") ? column.Substring(0, column.IndexOf('.')) : column;

                var tbl = column.Contains(".") && column.Contains("@") ? column.Substring(column.IndexOf('.') + 1, column.IndexOf('@') - column.IndexOf('.') - 1) : string.Empty;

                var idx = column.Contains(".") && column.Contains("@") ? column.Substring(column.IndexOf('@') + 1, column.Length - column.IndexOf('@') - 1) : string.Empty;

                empColumn += "," + col;

                if (!string.IsNullOrEmpty(tbl) && !string.IsNullOrEmpty(idx))
                {
                    // Adds a subquery that reads column tbl from CODE for the employee's col value
                    // and category idx, aliased "col_tbl". Example: DEPT_CODE_DESC. A "]" in tbl
                    // and a "'" in idx are doubled.
                    empColumn += ",(SELECT [" + tbl.Replace("]", "]]") + "] FROM CODE WHERE CODE=EMPLOYEE." + col + " AND CATEGORY='" + idx.Replace("'", "''") + "') AS " + col + "_" + tbl + " \n";
                }
            }

            var empParam = new EmpParam
            {
                Field = EmpParam.Fields.Custom,
                Query =
                {
                    InEmpNo = emps
                },
                Column =
                {
                    CustomField = empColumn
                }
            };

            var empHandler = new EmpHandler(CredentialToken);

            var employees = empHandler.Get(empParam);

            foreach (DataRow row in queries.Rows)
            {
                foreach (DataRow emp in employees.Rows)
                {
                    if (row["EMP_NO"].ToTrim().Equals(emp["EMP_NO"].ToTrim()))
                    {
                        foreach (var column in custom)
                        {
                            // Rebuilds the alias from the layout name. "DEPT_CODE.DESC@DEPT"
                            // becomes "DEPT_CODE_DESC", matching the subquery alias and the
                            // projected column name.
                            var replacement = (column.Contains(".") && column.Contains("@")) ? column.Replace(".", "_").Substring(0, column.IndexOf('@')) : column;

                            // Only custom columns that survived the projection are overwritten
                            // with the employee value.
                            if (queries.Columns.Contains(replacement))
                            {
                                row[replacement] = emp[replacement].ToTrim();
                            }
                        }

                    }
                }
            }

            if (queries.Rows.Count > 0)
            {
                foreach (DataRow r in queries.Rows)
                {
                    var subDetail = "<tr>";

                    foreach (DataColumn c in queries.Columns)
                    {
                        var columnName = c.ColumnName.ToUpper();

                        var colValue = r[c.ColumnName].ToTrim();

                        // Column names containing DATETIME or DATE_TIME keep the full value; other
                        // names containing DATE go through ToShortDateString. The DATETIME check
                        // must come first because those names also contain DATE.
                        var colType = c.DataType;

                        //calibration with .NET
                        if (columnName.Contains("DATETIME") || columnName.Contains("DATE_TIME"))
                            colValue = colValue.ToString();
                        else if (columnName.Contains("DATE"))
                            colValue = colValue.ToShortDateString();

                        // Single-letter status codes P, R, W and A become words. Other letters,
                        // and longer values, are shown as they are.
                        if (columnName.Contains("STATUS") && colValue.ToTrim().Length == 1)
                        {
                            switch (colValue)
                            {
                                case "P": colValue = "Pending"; break;
                                case "R": colValue = "Rejected"; break;
                                case "W": colValue = "Withdraw"; break;
                                case "A": colValue = "Approved"; break;
                            }
                        }

                        // Values are HTML-encoded, but headings from DISPLAY_NAME are inserted as
                        // they are.
                        subDetail = subDetail + "<td>" + System.Net.WebUtility.HtmlEncode(colValue) + "</td>";
                    }

                    details += subDetail + "</tr>";
                }
            }

            details = details + "</tbody></table>";

            return details;
        }

        public virtual DataTable GetVariable(CredentialToken credential, IItem iitem)
        {
            var item = (NotifyItem)iitem;

            // Returns null when the definition has no SqlVariable, without querying.
            if (string.IsNullOrEmpty(item.SqlVariable)) return null;

            var handler = new NotifyHandler(credential);

            var queries = handler.GetVariable(item);

            return queries;
        }

        /// <summary>
        /// Returns the employees from EmpManager plus setup entries from other companies. Those
        /// setup entries are converted into EmpEntity objects, with RepEmail as their email
        /// address. The same EmpNo can appear twice.
        /// </summary>
        public IEnumerable<EmpEntity> GetEmps(CredentialToken credential)
        {
            var basic = new BaseQueryItem();

            var handler = new EmpManager(credential);

            var result = handler.GetEmployeesEntities(basic).ToList();

            var param = new SetupParam
            {
                OrderBy = SetupParam.OrderBys.EmpNo,
                Query =
                {
                    NotEmpCompany = credential.Company
                }
            };

            var setups = new SetupHandler(credential).Get(param).ToCollection<SetupEntity>(false, true);

            foreach (var emp in setups)
            {
                var temp = new EmpEntity
                {
                    EmpNo = emp.EmpNo,
                    EmpName = emp.EmpName,
                    CompanyCode = emp.EmpCompany,
                    EmailAddress = emp.RepEmail
                };

                result.Add(temp);
            }

            return result;
        }

        //Template QRCODE Begin

        public void SetViewBagForQrCode(IItem iitem, Approver approver, ref dynamic viewBag)
        {
            // SetQrCode runs first and creates the item that this method reads.
            SetQrCode(iitem);

            if (((BaseDataItem)iitem).QrCode != null)
            {
                viewBag.QRCODE = ((BaseDataItem)iitem).QrCode.GetQrCodeImageHtml;
            }
        }


        //Template URL Begin
        public void SetViewBagForUrl(IItem iitem, Approver approver, object viewBag)
        {
            // Exists so that a lookup with plain parameter types, as in GetReflectionMethod2,
            // finds a match; it forwards to the ref overload.
            SetViewBagForUrl(iitem, approver, ref viewBag);
        }

        public void SetViewBagForUrl(IItem iitem, Approver approver, ref dynamic viewBag)
        {
            // SetUrl always recreates the Url item, so links built on earlier calls are discarded.
            if (approver != null) SetUrl(iitem, approver); else SetUrl(iitem);

            if (((BaseDataItem)iitem).Url != null)
            {
                var urlLink = GetUrl(iitem);

                var urlLink2 = GetUrl2(iitem);

                var urlText = GetUrlText(iitem);

                var urlText2 = GetUrlText2(iitem);

                //Depreciated, keep for backward compatible. Replace with LINK
                viewBag.URL = string.Format("<a href='{0}'>{1}</a>", urlLink, urlText);
                //Depreciated, keep for backward compatible. Replace with LINK2
                viewBag.URL2 = string.Format("<a href='{0}'>{1}</a>", urlLink2, urlText2);

                // The LOGIN and LOGIN2 anchors reuse the URL link texts.
                var loginLink = GetSignIn(iitem);
                viewBag.LOGIN = string.Format("<a href='{0}'>{1}</a>", loginLink, urlText);

                var loginLink2 = GetSignIn2(iitem);
                viewBag.LOGIN2 = string.Format("<a href='{0}'>{1}</a>", loginLink2, urlText2);

                var openIdLink = GetOpenId(iitem);
                viewBag.OPENID = string.Format("<a href='{0}'>{1}</a>", openIdLink, urlText);

                // Token.MailLink picks the LINK target: "login" gives the sign-in link, "openid"
                // the OpenId link, and anything else, including no token, the approval URL. LINK2
                // has no OpenId option.
                var type = Token != null ? Token.MailLink ?? string.Empty : string.Empty;
                viewBag.LINK = string.Format("<a href='{0}'>{1}</a>", (type == "login" ? loginLink : type == "openid" ? openIdLink : urlLink), urlText);
                viewBag.LINK2 = string.Format("<a href='{0}'>{1}</a>", (type == "login" ? loginLink2 : urlLink2), urlText2);

                //Old Link (Mail Template)
                var oldLink = GetOldUrl(iitem);
                // OLDLINK always uses this fixed English text.
                var linkText = "click to view";
                viewBag.OLDLINK = string.Format("<a href='{0}'>{1}</a>", oldLink, linkText);

                // Both APPROVE and REJECT reuse the first URL text as their anchor text.
                var approveLink = GetApproveUrl(iitem);
                var approveText = GetUrlText(iitem);
                viewBag.APPROVE = !String.IsNullOrEmpty(approveLink) ? string.Format("<a href='{0}'>{1}</a>", approveLink, approveText) : string.Empty;

                var rejectLink = GetRejectUrl(iitem);
                var rejectText = GetUrlText(iitem);
                viewBag.REJECT = !String.IsNullOrEmpty(rejectLink) ? string.Format("<a href='{0}'>{1}</a>", rejectLink, rejectText) : string.Empty;
            }
            else
            {
                // clear the placeholder for URL when there is no url link
                viewBag.URL = string.Empty;
                // When there is no Url item, every URL-based placeholder is cleared except
                // OLDLINK.
                viewBag.LOGIN = string.Empty;
                viewBag.LINK = string.Empty;
                viewBag.URL2 = string.Empty;
                viewBag.LOGIN2 = string.Empty;
                viewBag.OPENID = string.Empty;
                viewBag.LINK2 = string.Empty;
                viewBag.APPROVE = string.Empty;
                viewBag.REJECT = string.Empty;
            }
        }
        //Template URL End

        //Template FILE_LINK Begin
        public void SetViewBagForFileLink(IItem iitem, Approver approver, ref dynamic viewBag)
        {
            // FILE_LINK and FILE_TEXT are filled only when the file-link item names a File.
            // Otherwise both become empty.
            SetFileLink(iitem);

            if (((BaseDataItem)iitem).FileLink != null && !String.IsNullOrEmpty(((BaseDataItem)iitem).FileLink.File))
            {
                var fileLink = GetFileLink(iitem);

                var fileText = GetFileLinkText(iitem);

                viewBag.FILE_LINK = string.Format("<a href='{0}'>{1}</a>", fileLink, fileText);

                viewBag.FILE_TEXT = fileText;
            }
            else
            {
                viewBag.FILE_LINK = string.Empty;

                viewBag.FILE_TEXT = string.Empty;
            }
        }
        //Template FILE_LINK End

        //Template APPLE Begin
        public void SetViewBagForApple(IItem iitem, Approver approver, ref dynamic viewBag)
        {
            // As with the other setters, SetApple runs first; with the base SetApple the item is
            // never null.
            SetApple(iitem);

            if (((BaseDataItem)iitem).Apple != null)
            {
                var appleLink = GetApple(iitem);

                var appleText = GetAppleText(iitem);

                viewBag.APPLE = string.Format("<a href='{0}'>{1}</a>", appleLink, appleText);
            }
            else
            {
                viewBag.APPLE = string.Empty;
            }
        }
        //Template APPLE End

        //Template ANDROID Begin
        public void SetViewBagForAndroid(IItem iitem, Approver approver, ref dynamic viewBag)
        {
            // With the base SetAndroid the item is always present, so ANDROID always holds an
            // anchor.
            SetAndroid(iitem);

            if (((BaseDataItem)iitem).Android != null)
            {
                var androidLink = GetAndroid(iitem);

                var androidText = GetAndroidText(iitem);

                viewBag.ANDROID = string.Format("<a href='{0}'>{1}</a>", androidLink, androidText);
            }
            else
            {
                viewBag.ANDROID = string.Empty;
            }
        }
        //Template ANDROID End

        public void SetViewBagForFileLink(IItem iitem, ref dynamic viewBag)
        {
        }

        /// <summary>
        /// Loads all active configurations for templateId and module, then narrows them in memory.
        /// An exact VALUE2 match is preferred, then rows with a blank VALUE2. For example, with
        /// rows VALUE2 "HR" and blank, templateId2 "HR" picks the HR row and "FIN" picks the blank
        /// row.
        /// </summary>
        private MailConfigEntity GetMailConfig(string templateId, string templateId2, string module)
        {
            var param = new MailConfigParam
            {
                Query =
                {
                    Value = templateId,
                    Module = module,
                    Active = "1"
                }
            };

            //default
            var table = new MailConfigHandler(CredentialToken).Get(param);
            var tableView = table.AsDataView();

            // Without templateId2, only blank-VALUE2 rows are considered.
            if (!String.IsNullOrEmpty(templateId2))
            {
                tableView.RowFilter = "VALUE2 = '" + templateId2 + "'";
                if (tableView.Count > 0)
                {
                    table = tableView.ToTable();
                }
                else
                {
                    tableView.RowFilter = "VALUE2 = '' or VALUE2 is null";
                    table = tableView.ToTable();
                }
            }
            else
            {
                tableView.RowFilter = "VALUE2 = '' or VALUE2 is null";
                table = tableView.ToTable();
            }
            // The filtered table is converted into a single MailConfigEntity.
            var config = table.ToClass<MailConfigEntity>(false, true);

            return config;
        }

    }
}
