/*
 * Builds the first-time-login email for one employee: the recipient comes only from EmpEmail, the
 * view bag gets a title naming the password type plus the employee's number, name and decrypted
 * password, and the link points at ChangePassword2.aspx with an AES-encrypted query. Unlike the
 * other senders, the link never depends on configured solution versions. LoadMailConfig adds the
 * System/FirstTimeLogin mail configuration once.
 */
using System;
using System.Data;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Notify
{
    public class SendP3 : Notify
    {
        public SendP3(CredentialToken credential) : base(credential) { }

        public SendP3(CredentialToken credential, BaseToken token) : base(credential, token) { }

        public override string TemplateName
        {
            get { return "SendP3.aspx"; }
        }

        public override string GetTo(IItem iitem)
        {
            PItem item = (PItem)iitem;
            return EmpEmail[item.EmpNo];
        }

        /// <summary>
        /// Title is built from PasswordType, e.g. "Secondary" gives "The Secondary is as below - ".
        /// Pwd is item.Password run through EncryptUtil.AesDecrypt, so item.Password must hold text
        /// produced by the matching AES encryption. EmpAlias is read but not placed in the view
        /// bag.
        /// </summary>
        public override object GetViewBag(IItem iitem)
        {
            PItem item = (PItem)iitem;
            SignInToken token = (SignInToken)Token;
            string empName = Emp[item.EmpNo].EmpName;
            string empAlias = Emp[item.EmpNo].EmpAlias;
            var vieweBag = base.GetViewBag(iitem);
            dynamic dyViewBag = vieweBag;
            dyViewBag.Title = string.Format("The {0} is as below - ", item.PasswordType);
            dyViewBag.EmpNo = item.EmpNo;
            dyViewBag.EmpName = empName;
            dyViewBag.Pwd = EncryptUtil.AesDecrypt(item.Password);
            return vieweBag;

        }

        /// <summary>
        /// The link text always comes from ForgotPwdLinkText after the base has set up the item's
        /// Url.
        /// </summary>
        public override void SetUrl(IItem iitem)
        {
            SignInToken token = (SignInToken)Token;
            PItem item = (PItem)iitem;

            base.SetUrl(iitem);
            UrlItem url = ((BaseDataItem)iitem).Url;

            url.Text = token.ForgotPwdLinkText;
        }

        /// <summary>
        /// Produces Domain/SolutionName/link, e.g. "D/S/ChangePassword2.aspx?&lt;cipher&gt;";
        /// GetUrl2 differs only by Domain2.
        /// </summary>
        public override string GetUrl(IItem iitem)
        {
            PItem item = (PItem)iitem;
            UrlItem url = ((BaseDataItem)iitem).Url;
            string lnk = string.Format("{0}/{1}/{2}", url.Domain, url.SolutionName, GetLink(item));
            return lnk;
        }

        public override string GetUrl2(IItem iitem)
        {
            PItem item = (PItem)iitem;
            UrlItem url = ((BaseDataItem)iitem).Url;
            string lnk = string.Format("{0}/{1}/{2}", url.Domain2, url.SolutionName, GetLink(item));
            return lnk;
        }

        /// <summary>
        /// The query carries only "e=&lt;empNo&gt;&amp;c=&lt;company&gt;", with no "&amp;trans" or
        /// OTP part, whatever the password type.
        /// </summary>
        public string GetLink(PItem item)
        {
            string value = "e=" + item.EmpNo + "&c=" + CredentialToken.Company;
            value = EncryptUtil.AesEncrypt(value);

            return "ChangePassword2.aspx?" + value;
        }

        /// <summary>
        /// Returns 0 when a System/FirstTimeLogin row exists, otherwise the rows CreateMailConfig
        /// inserts.
        /// </summary>
        public int LoadMailConfig()
        {
            MailConfigAdapter adapter = new MailConfigAdapter(DbPointer);
            MailConfigParam param = new MailConfigParam();
            param.Query.Module = "System";
            param.Query.Value = "FirstTimeLogin";
            DataTable dt = adapter.Open(param);
            if (dt.Rows.Count > 0)
                return 0;

            int rowAffected = 0;
            rowAffected += CreateMailConfig();

            return rowAffected;
        }

        /// <summary>
        /// The seeded row is active, uses flow "system" and points at the same template as
        /// TemplateName.
        /// </summary>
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
            MailConfigHandler handler = new MailConfigHandler(CredentialToken);
            int rowAffected = handler.Insert<MailConfigEntity>(entity);
            return rowAffected;
        }

    }
}
