/*
 * Mails an employee a generated key. It uses the SentGKey.aspx template and goes to the EmpEmail
 * entry for the GKeyItem's EmpNo. The employee's name and alias from the Emp lookup, plus the key,
 * account name and QR image markup from the item, are copied into the base view bag.
 */
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Notify
{
    public class SentGKey : Notify
    {
        public SentGKey(CredentialToken credential)
            : base(credential)
        {
        }

        public SentGKey(CredentialToken credential, BaseToken token)
            : base(credential, token)
        {
        }

        public override string TemplateName => "SentGKey.aspx";

        public override string GetTo(IItem iitem)
        {
            GKeyItem item = (GKeyItem)iitem;

            return EmpEmail[item.EmpNo];
        }

        public override dynamic GetViewBag(IItem iitem)
        {
            GKeyItem item = (GKeyItem)iitem;

            // Both lookups use the same EmpNo, so the name and alias come from one employee
            // record.
            string empName = Emp[item.EmpNo].EmpName;
            string empAlias = Emp[item.EmpNo].EmpAlias;

            dynamic viewBag = base.GetViewBag(iitem);

            viewBag.EmpNo = item.EmpNo;
            viewBag.EmpName = empName;
            viewBag.EmpAlias = empAlias;
            viewBag.SecretKey = item.Key;
            viewBag.AccountName = item.Account;
            viewBag.QrImageHtml = item.QrImageHtml;

            return viewBag;
        }
    }
}
