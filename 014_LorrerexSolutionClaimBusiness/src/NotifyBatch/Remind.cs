/*
 * Sends a reminder to the recipient's EmpEmail address. Unlike the sibling notices, the view bag
 * gets only the GetData table and no EmpName.
 */
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.NotifyBatch
{
    public class Remind : Shared.Notify.BaseNotify
    {
        public Remind(CredentialToken credential)
            : base(credential)
        {
        }
        public Remind(CredentialToken credential, ClaimToken token)
            : base(credential, token)
        {
        }

        public override string GetTo(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            NotifyItem notifyItem = (NotifyItem)iitem;

            return EmpEmail[notifyItem.Recipient.EmpNo];
        }

        public override dynamic GetViewBag(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            NotifyItem notifyItem = (NotifyItem)iitem;
            dynamic viewBag = base.GetViewBag(iitem);
            // No recipient name is set here, so the template cannot rely on EmpName being present.
            viewBag.Tables = GetData(CredentialToken, notifyItem);

            return viewBag;
        }
    }
}
