/*
 * Sets up the pending-claim alert. The To address and the greeting name come from the EmpEmail and
 * EmpAliasName lookups, keyed by the recipient's employee number. No Cc is sent, and GetData
 * supplies the body tables.
 */
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Notify;

namespace Lorrerex.Solution.Claim.Business.Notify
{
  public class AlertPending : BaseNotify
  {
    public AlertPending(CredentialToken credential) : base(credential)
    {
    }
    public AlertPending(CredentialToken credential, Core.Tokens.ClaimToken token) : base(credential, token)
    {
    }

    /// <summary>
    /// iitem must be a NotifyItem; otherwise the cast throws InvalidCastException.
    /// </summary>
    public override string GetTo(IItem iitem)
    {
      var item = (NotifyItem)iitem;
      return EmpEmail[item.Recipient.EmpNo];
    }

    public override string GetCc(IItem iitem)
    {
      return string.Empty;
    }

    public override dynamic GetViewBag(IItem iitem)
    {
      var item = (NotifyItem)iitem;
      var viewBag = base.GetViewBag(iitem);
      viewBag.EmpName = EmpAliasName[item.Recipient.EmpNo];
      viewBag.Tables = GetData(CredentialToken, item);
      return viewBag;
    }
  }
}
