/*
 * Mails a user their password and can seed the mail configuration row for that message. GetTo
 * finds the address through AdminHandler rather than the inherited EmpEmail lookup. GetViewBag
 * decrypts the stored password with EncryptUtil.AesDecrypt for the SendUserP.aspx template.
 * LoadMailConfig inserts the System/UserPassword configuration only when no such row exists yet.
 */
using System;
using System.Data;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Entities;


namespace Lorrerex.Solution.Shared.Notify
{
    public class SendUserP : Notify
    {
        public SendUserP(CredentialToken credential)
            : base(credential)
        {
        }

        public SendUserP(CredentialToken credential, BaseToken token)
            : base(credential, token)
        {
        }

        public override string TemplateName
        {
            get { return "SendUserP.aspx"; }
        }

        public override string GetTo(IItem iitem)
        {
            PItem item = (PItem)iitem;
            AdminParam param = new AdminParam();
            // The item's EmpNo is used as the admin UserId, so the recipient is the Email of the
            // AdminEntity that matches it.
            param.Query.UserId = item.EmpNo;

            AdminHandler handler = new AdminHandler(CredentialToken);
            AdminEntity entity = handler.GetEntity(param);

            return entity.Email;
        }

        public override dynamic GetViewBag(IItem iitem)
        {
            PItem item = (PItem)iitem;
            SignInToken token = (SignInToken)Token;

            dynamic viewBag = base.GetViewBag(iitem);
            viewBag.Title = string.Format("The user password is as below");

            viewBag.EmpNo = item.EmpNo;
            viewBag.Pwd = EncryptUtil.AesDecrypt(item.Password);

            return viewBag;
        }

        public int LoadMailConfig()
        {
            MailConfigParam param = new MailConfigParam();
            param.Query.Module = "System";
            param.Query.Value = "UserPassword";

            MailConfigAdapter adapter = new MailConfigAdapter(DbPointer);

            DataTable dt = adapter.Open(param, null);
            // If a System/UserPassword row already exists, nothing is inserted and 0 is returned;
            // otherwise the result is the sequence number returned by CreateMailConfig.
            if (dt.Rows.Count > 0) return 0;

            int count = 0;
            count += CreateMailConfig();

            return count;
        }
        /// <summary>
        /// Inserts without checking for an existing row, because LoadMailConfig does that check
        /// first. Its Template value matches TemplateName, so the configuration and this notifier
        /// point at the same page.
        /// </summary>
        public int CreateMailConfig()
        {
            MailConfigEntity entity = new MailConfigEntity();
            entity.Module = "System";
            entity.Flow = "System".ToLower();
            entity.Value = "UserPassword";
            entity.Subject = "Support Login";
            entity.From = "postmaster@mail.example";
            entity.Template = "SendUserP.aspx";
            entity.Active = "1";

            MailConfigHandler handler = new MailConfigHandler(CredentialToken);

            int seqNo = handler.Insert<MailConfigEntity>(entity, null, false);
            return seqNo;
        }
    }
}
