/*
 * Builds the reply notification sent back to the employee who submitted feedback, using the
 * FeedbackReplied template. Subject and reference number come from the FeedbackMailItem, while the
 * recipient address and display name are looked up by the item's EmpNo in EmpEmail and
 * EmpAliasName. As in every override here, passing any other IItem type throws
 * InvalidCastException.
 */
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Notify {
  public class FeedbackReplied : Notify {
    public FeedbackReplied(CredentialToken credential)
      : base(credential) {
    }

    public FeedbackReplied(CredentialToken credential, BaseToken token)
      : base(credential, token) {
    }

    public override string TemplateName => "FeedbackReplied.aspx";

    public override string GetSubject(IItem iitem) {
      var item = (FeedbackMailItem)iitem;
      return item.Subject;
    }

    public override string GetFrom(IItem iitem) {
      var item = (FeedbackMailItem)iitem;
      var p = new MailConfigParam { Query = { Value = "Password2" } };
      var handler = new MailConfigHandler(CredentialToken);
      var dt = handler.Get(p);
      var emailFormat = dt.Rows.Count > 0 ? dt.Rows[0]["FROM"].ToTrim() : GetSystemParam("smtp_auth_id");
      return emailFormat;
    }

    public override string GetTo(IItem iitem) {
      var item = (FeedbackMailItem)iitem;
      var toEmail = EmpEmail[item.EmpNo];
      // When the employee has no stored address (null or empty), the mail falls back to the sender
      // address, found the same way as GetFrom: FROM of the first config row, else the
      // smtp_auth_id system parameter.
      if (string.IsNullOrEmpty(toEmail)) {
        var p = new MailConfigParam { Query = { Value = "Password2" } };
        var handler = new MailConfigHandler(CredentialToken);
        var dt = handler.Get(p);
        toEmail = dt.Rows.Count > 0 ? dt.Rows[0]["FROM"].ToTrim() : GetSystemParam("smtp_auth_id");
      }
      return toEmail;
    }

    public override object GetViewBag(IItem iitem) {
      var item = (FeedbackMailItem)iitem;
      dynamic viewBag = base.GetViewBag(iitem);
      viewBag.EmpName = EmpAliasName[item.EmpNo];
      viewBag.RefNo = item.RefNo;
      return viewBag;
    }
  }
}
