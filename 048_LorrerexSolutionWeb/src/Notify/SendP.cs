/*
 * Mails an employee a credential through the SendP.aspx template. The recipient address, name and
 * alias are looked up by the item's EmpNo in the inherited EmpEmail and Emp collections. The view
 * bag carries the password type in its title and the password itself. LoadMailConfig seeds the
 * mail configuration for module "System" and value "Password", inserting only when no matching row
 * exists, so repeated calls add nothing. SetUrl lets the base class run first and then stamps the
 * employee number onto the item's Url as UserId.
 */
using System;
using System.Web;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Items;
using System.Data;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Entities; 



namespace Lorrerex.Solution.Web.Notify
{
    public class SendP : Notify
    {
       public SendP(CredentialToken credential) : base(credential) { }
        public SendP(CredentialToken credential, BaseToken token) : base(credential, token) { }

        public override string TemplateName { get { return "SendP.aspx"; } }
        public override string GetTo(IItem iitem)
        {
            var item = (PItem)iitem;

            var to = EmpEmail[item.EmpNo];

            return to;
        }

        public override dynamic GetViewBag(IItem iitem)
        {
            var item = (PItem)iitem;
            var empName = Emp[item.EmpNo].EmpName;
            var empAlias = Emp[item.EmpNo].EmpAlias;
            var viewBag = base.GetViewBag(iitem);

            // For example, a PasswordType of "Password" yields the title "The Password is as below
            // - ".
            viewBag.Title = String.Format("The {0} is as below - ",item.PasswordType);
            viewBag.EmpNo = item.EmpNo;
            viewBag.EmpName = empName;
            viewBag.EmpAlias = empAlias;
            viewBag.Pwd = item.Password;
            return viewBag;
        }

        public int LoadMailConfig(){
            MailConfigParam param = new MailConfigParam();
            param.Query.Module = "System";
            param.Query.Value = "Password";
            MailConfigAdapter adap = new MailConfigAdapter(this.DbPointer);
            DataTable dt = adap.Open(param);

            // An existing configuration returns 0. Otherwise the result is the insert count from
            // CreateMailConfig, so callers learn how many rows were added.
            if (dt.Rows.Count != 0)
                return 0;
           
            int count =0;
            count +=CreateMailConfig() ;
            return count;
        }

        public int CreateMailConfig() {
            MailConfigEntity entity = new MailConfigEntity();
            entity.Module = "System";
            // Flow is stored lower-cased as "system", while Module keeps its capital letter.
            entity.Flow = "System".ToLower();
            entity.Value = "Password";
            entity.Subject = "Credential Info";
            entity.From = "postmaster@mailhost.example";
            // This matches TemplateName, so the seeded row points at the same template this class
            // renders.
            entity.Template = "SendP.aspx";
            entity.Active = "1";

            MailConfigHandler handler = new MailConfigHandler(this.CredentialToken);
            return handler.Insert<MailConfigEntity>(entity);
        }

        public override void SetUrl(IItem iitem)
        {
            // The cast throws an InvalidCastException when Token is not a SignInToken.
            var token = (SignInToken)this.Token; 
            var item=(PItem)iitem;
            // The base call runs before UserId is assigned, so the employee number written below
            // is the value left on the Url.
            base.SetUrl(iitem);
            var url = item.Url;

            url.UserId = item.EmpNo;

        }

    }
}
