/*
 * Sends a batch alert to the recipient employee. GetTo finds the address in EmpEmail by the
 * recipient's employee number. GetViewBag adds the recipient's alias name and the HTML from
 * GetData to the base view bag.
 */
#region System
#endregion

#region Lorrerex
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Tokens;
#endregion

namespace Lorrerex.Solution.Claim.Business.NotifyBatch
{
    public class Alert : Shared.Notify.BaseNotify
    {
        public Alert(CredentialToken credential)
            : base(credential)
        {
        }
        public Alert(CredentialToken credential, ClaimToken token)
            : base(credential, token)
        {
        }

        public override string GetTo(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            // The cast requires a NotifyItem; any other IItem throws InvalidCastException.
            NotifyItem notifyItem = (NotifyItem)iitem;

            return EmpEmail[notifyItem.Recipient.EmpNo];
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
