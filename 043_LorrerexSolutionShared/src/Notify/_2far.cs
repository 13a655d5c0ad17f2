/*
 * Builds the notification that sends a user a link to grant access to login. The recipient address
 * comes from the admin record that matches the item's EmpNo. The link carries an AES-encrypted
 * query naming that user, the credential's company and an Activate action. GetUrl expects SetUrl
 * to have run base.SetUrl first, so that the item's Url already holds a domain and a solution
 * name. LoadMailConfig inserts the System/2FAR mail configuration only when no matching row is
 * found.
 */
using System.Data;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.Shared.Notify
{
    public class _2far : Notify
    {
        #region Constructor
        public _2far(CredentialToken credential) : base(credential)
        {
        }
        #endregion Constructor

        #region Properties
        #region TemplateName
        public override string TemplateName { get => "2FAR.aspx"; }
        #endregion TemplateName       
        #endregion Properties

        #region Override Methods
        #region GetTo
        public override string GetTo(IItem iitem)
        {
            // The cast throws InvalidCastException if the caller passes any IItem that is not a
            // PItem.
            PItem item = (PItem)iitem;

            AdminParam param = new AdminParam();
            param.Query.UserId = item.EmpNo;
            AdminEntity admin = new AdminHandler(CredentialToken).GetEntity(param);
            
            return admin.LinkEmail;
        }
        #endregion GetTo

        #region GetViewBag
        public override dynamic GetViewBag(IItem iitem)
        {
            PItem item = (PItem)iitem;
            SignInToken token = (SignInToken)Token;

            var vb = base.GetViewBag(iitem);

            vb.LoginId = item.EmpNo; 
            // Expiry is a fixed 2 handed to the template, not derived from the token or the item.
            vb.Expiry = 2;
 
            return vb;
        }
        #endregion GetViewBag

        #region SetUrl
        public override void SetUrl(IItem iitem)
        {
            SignInToken token = (SignInToken)Token;
            PItem item = (PItem)iitem;

            // The base call runs first so the Url is populated, and only its display text is
            // replaced afterwards.
            base.SetUrl(iitem);

            UrlItem url = ((BaseDataItem)iitem).Url;
            url.Text = "Grant Access to TIMES Login";
        }
        #endregion SetUrl

        #region GetUrl
        public override string GetUrl(IItem iitem)
        {
            PItem item = (PItem)iitem;
            UrlItem url = ((BaseDataItem)iitem).Url;
            string link = string.Format("{0}/{1}/{2}",
                url.Domain,
                url.SolutionName,
                GetLink(item));
            return link;
        }
        #endregion GetUrl

        #region GetLink
        public string GetLink(PItem item)
        {
            // For EmpNo "E1" and company "C", this builds "u=E1&c=C&trans=Activate" before
            // encryption.
            string link = "u=" + item.EmpNo + "&c=" + CredentialToken.Company + "&trans=" + "Activate";
            link = EncryptUtil.AesEncrypt(link);
            // Only the parameter string is encrypted, and the page name is prefixed afterwards so
            // it stays readable.
            link = "TwoFAR.aspx?" + link;
            return link;
        }
        #endregion GetLink
        #endregion Override Methods

        #region Methods
        public int LoadMailConfig()
        {
            MailConfigParam param = new MailConfigParam();
            param.Query.Module = "System";
            param.Query.Value = "2FAR";
            DataTable dt = new MailConfigAdapter(DbPointer).Open(param, null);
            // Any existing row returns 0, so repeated calls do not insert a second configuration.
            if (dt.Rows.Count > 0)
                return 0;

            int output = 0;
            
            output += CreateMailConfig();
            
            return output;
        }
        public int CreateMailConfig()
        {
            MailConfigEntity entity = new MailConfigEntity();
            entity.Module = "System";
            entity.Flow = "System".ToLower();
            entity.Value = "2FAR";
            entity.Subject = "Grant access to TIMES login";
            entity.From = "postmaster@mailhost.example";
            entity.Template = "2FAR.aspx";
            entity.Active = "1";
            // The insert result is returned unchanged, and LoadMailConfig reports it as its own
            // result.
            int output = new MailConfigHandler(CredentialToken).Insert<MailConfigEntity>(entity, null, false);
            return output;
        }
        #endregion Methods

    }
}
