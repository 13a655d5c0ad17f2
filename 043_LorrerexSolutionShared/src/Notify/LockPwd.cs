/*
 * Builds the mail sent when a password is locked. It uses the LockPwd.aspx template and goes to
 * the address that the inherited EmpEmail lookup holds for the item's EmpNo. The employee's name
 * and number are added to the base view bag. Items must be PItem, or the casts fail.
 */
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;


namespace Lorrerex.Solution.Shared.Notify
{
    public class LockPwd : Notify
    {
        public LockPwd(CredentialToken credential)
            : base(credential)
        {
        }

        public LockPwd(CredentialToken credential, BaseToken token)
            : base(credential, token)
        {
        }

        public override string TemplateName
        {
            get { return "LockPwd.aspx"; }
        }

        public override string GetTo(IItem iitem)
        {
            PItem item = (PItem)iitem;
            return EmpEmail[item.EmpNo];
        }

        public override dynamic GetViewBag(IItem iitem)
        {
            PItem item = (PItem)iitem;

            dynamic viewBag = base.GetViewBag(iitem);
            viewBag.EmpName = Emp[item.EmpNo].EmpName;
            viewBag.EmpNo = item.EmpNo;

            return viewBag;
        }

    }
}
