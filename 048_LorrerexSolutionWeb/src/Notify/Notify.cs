/*
 * Sends credential-related emails about one employee: SendP2 sends a password-change link, and
 * SendP3 sends first-time-login details that include the decrypted password. Both cast the
 * incoming item to PItem and look up the recipient address and employee name by EmpNo in inherited
 * lookups. They then fill the view bag and point the link text and URLs at an AES-encrypted
 * ChangePassword2.aspx query on either domain. Each class's LoadMailConfig seeds its own mail
 * configuration row only when no row exists yet for that Module/Value pair. Notify is a
 * pass-through base over BaseNotify.
 */
using System;
using System.Web;
using System.Data;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Shared.Adapters;
using Lorrerex.Shared.Handlers;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Notify;
using System.Reflection;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.Web.Notify
{
    public class SendP2 : Notify
    {

        public SendP2(CredentialToken credential) : base(credential) { }
        public SendP2(CredentialToken credential, BaseToken token) : base(credential, token) { }

        public override string TemplateName { get { return "SendP2.aspx"; } }

        /// <summary>
        /// The cast throws InvalidCastException for any item that is not a PItem, and the same
        /// holds for the other overrides here.
        /// </summary>
        public override string GetTo(IItem iitem)
        {
            PItem item = (PItem)iitem;
            return EmpEmail[item.EmpNo];
        }
        public override object GetViewBag(IItem iitem)
        {
            PItem item = (PItem)iitem;
            // Token must be a SignInToken, because the link expiry shown in the email comes from
            // it.
            SignInToken siToken = (SignInToken)Token;
            string empName = Emp[item.EmpNo].EmpName;
            string empAlias = Emp[item.EmpNo].EmpAlias;

            dynamic viewBag = base.GetViewBag(iitem);
            viewBag.EmpNo = item.EmpNo;
            viewBag.EmpName = empName;
            viewBag.EmpAlias = empAlias;
            viewBag.Expiry = siToken.ForgotPwdLinkExpiry;
            return viewBag;
        }
        public override void SetUrl(IItem iitem)
        {
			SignInToken siToken = (SignInToken)Token;

            PItem item = (PItem)iitem;
            // The base call runs first, so item.Url has been through base.SetUrl before its Text
            // is replaced with the sign-in token's link text.
            base.SetUrl(iitem);
            UrlItem createUrl = item.Url;

            createUrl.Text = siToken.ForgotPwdLinkText;
        }
        public override string GetUrl(IItem iitem)
        {
            PItem item = (PItem)iitem;
            UrlItem createUrl = item.Url;
            // GetUrl and GetUrl2 build the same path and differ only in the host: Domain here,
            // Domain2 in GetUrl2.
            return string.Format("{0}/{1}/{2}", createUrl.Domain, createUrl.SolutionName, GetLink(item));
        }
        public override string GetUrl2(IItem iitem)
        {
            PItem item = (PItem)iitem;
            UrlItem createUrl = item.Url;
            return string.Format("{0}/{1}/{2}", createUrl.Domain2, createUrl.SolutionName, GetLink(item));
        }
        /// <summary>
        /// Builds the plain query, for example EmpNo 1001 and company A with a Secondary password
        /// give "e=1001&amp;c=A&amp;trans=type2". The whole string is then AES-encrypted and placed
        /// after "?" as one value with no key name.
        /// </summary>
        public string GetLink(PItem item)
        {
            string param = "e=" + item.EmpNo + "&c=" + CredentialToken.Company;
            // The comparison is an exact, case-sensitive string match, so any other spelling
            // leaves out the trans flag.
            if (item.PasswordType == "Secondary")
                param += "&trans=type2";
            param = EncryptUtil.AesEncrypt(param);
            return "ChangePassword2.aspx?" + param;
        }

        /// <summary>
        /// Returns 0 when a matching row already exists, so calling it again never inserts a
        /// duplicate. Otherwise it returns whatever count the insert reports.
        /// </summary>
        public int LoadMailConfig()
        {
            MailConfigParam param = new MailConfigParam();
            param.Query.Module = "System";
            param.Query.Value = "Password";

            DataTable dtableMailConfig = new MailConfigAdapter(DbPointer).Open(param, null);
            if (dtableMailConfig.Rows.Count > 0) return 0;

            int count = 0;
            count += CreateMailConfig();

            return count;
        }

        public int CreateMailConfig()
        {
            MailConfigEntity entity = new MailConfigEntity();
            entity.Module = "System";
            // ToLower makes the stored Flow "system", while Module keeps its capital letter.
            entity.Flow = "System".ToLower();
            entity.Value = "Password";
            entity.Subject = "Credential Info";
            entity.From = "postmaster@mailhost.example";
            entity.Template = "SendP.aspx";
            entity.Active = "1";
            return new MailConfigHandler(CredentialToken).Insert<MailConfigEntity>(entity, null, false);
        }
    }

    public class SendP3 : Notify
    {

        public SendP3(CredentialToken credential) : base(credential) { }
        public SendP3(CredentialToken credential, BaseToken token) : base(credential, token) { }

        public override string TemplateName { get { return "SendP3.aspx"; } }

        public override string GetTo(IItem iitem)
        {
            PItem item = (PItem)iitem;
            return EmpEmail[item.EmpNo];
        }
        public override object GetViewBag(IItem iitem)
        {
            PItem item = (PItem)iitem;
            SignInToken siToken = (SignInToken)Token;
            string empName = Emp[item.EmpNo].EmpName;
            string empAlias = Emp[item.EmpNo].EmpAlias;

            dynamic viewBag = base.GetViewBag(iitem);
            // For PasswordType "Secondary" the title reads "The Secondary is as below - ".
            viewBag.Title = string.Format("The {0} is as below - ", item.PasswordType);
            viewBag.EmpNo = item.EmpNo;
            viewBag.EmpName = empName;
            // The stored password is decrypted here so that the email carries it as readable text.
            viewBag.Pwd = EncryptUtil.AesDecrypt(item.Password);
            return viewBag;
        }
        public override void SetUrl(IItem iitem)
		{
			SignInToken siToken = (SignInToken)Token;

			PItem item = (PItem)iitem;
            base.SetUrl(iitem);
            UrlItem createUrl = item.Url;

			createUrl.Text = siToken.ForgotPwdLinkText;
		}
        public override string GetUrl(IItem iitem)
        {
            PItem item = (PItem)iitem;
            UrlItem createUrl = item.Url;
            return string.Format("{0}/{1}/{2}", createUrl.Domain, createUrl.SolutionName, GetLink(item));
        }
        public override string GetUrl2(IItem iitem)
        {
            PItem item = (PItem)iitem;
            UrlItem createUrl = item.Url;
			return string.Format("{0}/{1}/{2}", createUrl.Domain2, createUrl.SolutionName, GetLink(item));
        }
        /// <summary>
        /// Unlike SendP2.GetLink, this link never carries the trans flag, so secondary passwords
        /// get the same link as primary ones.
        /// </summary>
        public string GetLink(PItem item)
        {
            string param = "e=" + item.EmpNo + "&c=" + CredentialToken.Company;
            param = EncryptUtil.AesEncrypt(param);
            return "ChangePassword2.aspx?" + param;
        }

        /// <summary>
        /// Same seed-once check as SendP2, but it keys on Value "FirstTimeLogin", so the two
        /// classes keep separate configuration rows.
        /// </summary>
        public int LoadMailConfig()
        {
            MailConfigParam param = new MailConfigParam();
            param.Query.Module = "System";
            param.Query.Value = "FirstTimeLogin";

            DataTable dtableMailConfig = new MailConfigAdapter(DbPointer).Open(param, null);
            if (dtableMailConfig.Rows.Count > 0) return 0;

            int count = 0;
            count += CreateMailConfig();

            return count;
        }

        public int CreateMailConfig()
        {
            MailConfigEntity entity = new MailConfigEntity();
            entity.Module = "System";
            entity.Flow = "System".ToLower();
            entity.Value = "FirstTimeLogin";
            entity.Subject = "First Time Login";
            entity.From = "postmaster@mailhost.example";
            entity.Template = "SendP3.aspx";
            entity.Active = "1";
            return new MailConfigHandler(CredentialToken).Insert<MailConfigEntity>(entity, null, false);
        }
    }

    /// <summary>
    /// Only forwards both constructor forms to BaseNotify, so SendP2 and SendP3 share one base type
    /// within this namespace.
    /// </summary>
    public class Notify : BaseNotify
    {
        public Notify(CredentialToken credential) : base(credential) { }
        public Notify(CredentialToken credential, BaseToken token) : base(credential, token) { }
    }
}
