/*
 * Sends a pending notice to the recipient's EmpEmail address with no copy recipients. The view bag
 * gets the recipient's alias name and the GetData table.
 */
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.NotifyBatch
{
    public class Pending : Shared.Notify.BaseNotify
    {
        public Pending(CredentialToken credential)
            : base(credential)
        {
        }
        public Pending(CredentialToken credential, ClaimToken token)
            : base(credential, token)
        {
        }

        public override string GetTo(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            NotifyItem notifyItem = (NotifyItem)iitem;

            return EmpEmail[notifyItem.Recipient.EmpNo];
        }

        public override string GetCc(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            // Returning an empty string replaces the base copy list, so the notice goes only to
            // the To address.
            return string.Empty;
        }

        public override dynamic GetViewBag(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            NotifyItem notifyItem = (NotifyItem)iitem;
            dynamic viewBag = base.GetViewBag(iitem);
            viewBag.EmpName = EmpAliasName[notifyItem.Recipient.EmpNo];
            viewBag.Tables = GetData(CredentialToken, notifyItem);

            return viewBag;
        }
    }
}
